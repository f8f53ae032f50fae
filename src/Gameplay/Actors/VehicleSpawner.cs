/*
 * Spawner fed by vehicle spawn items. It builds its weighted prefab list in Awake, after the base
 * View setup has run.
 */
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public class VehicleSpawner : ActorSpawner
    {
        public VehicleSpawnItem[] SpawnItems;

        protected override void Awake()
        {
            base.Awake();

            InitActorPrefabs(SpawnItems);
        }
    }
}
