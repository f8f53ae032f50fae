/*
 * Registers its pedestrian spawner view with the injected population manager at Start and
 * unregisters it on destroy. This way ActorsSystem only picks spawners that are still in the
 * scene.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public class PedestrianSpawnerMediator : ViewMediator<PedestrianSpawner>
    {
        [Inject]
        public IActorPopulationManager ActorPopulationManager { get; set; }

        protected override void Start()
        {
            base.Start();

            ActorPopulationManager.RegisterPedestrianSpawner(View);
        }

        void OnDestroy()
        {
            ActorPopulationManager.UnregisterPedestrianSpawner(View);
        }
    }
}
