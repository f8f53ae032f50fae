/*
 * Serializable spawn entries that pair a prefab with a weight from 0 to 10, and ActorSpawner adds
 * each prefab once per unit of weight. The vehicle and pedestrian variants differ only in the
 * prefab type they hold, so each spawner's inspector list accepts only its own kind.
 */
using System;
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    [Serializable]
    public abstract class ActorSpawnItem : ISpawnItem
    {
        [Range(0, 10)] 
        public int ProbabilityWeight = 1;

        public abstract Actor GetPrefab();

        public int GetProbabilityWeight()
        {
            return ProbabilityWeight;
        }
    }

    [Serializable]
    public class VehicleSpawnItem : ActorSpawnItem
    {
        public Vehicle VehiclePrefab;

        public override Actor GetPrefab()
        {
            return VehiclePrefab;
        }
    }

    [Serializable]
    public class PedestrianSpawnItem : ActorSpawnItem
    {
        public Pedestrian PedestrianPrefab;

        public override Actor GetPrefab()
        {
            return PedestrianPrefab;
        }
    }
}
