/*
 * Spawner fed by pedestrian spawn items. It builds its weighted prefab list in Awake, after the
 * base View setup has run.
 */
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public class PedestrianSpawner : ActorSpawner
    {
        public PedestrianSpawnItem[] SpawnItems;

        protected override void Awake()
        {
            base.Awake();

            InitActorPrefabs(SpawnItems);
        }
    }
}
