/*
 * Registers its vehicle spawner view with the injected population manager at Start and unregisters
 * it on destroy. This keeps destroyed spawners out of ActorsSystem's random pick.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public class VehicleSpawnerMediator : ViewMediator<VehicleSpawner>
    {
        [Inject]
        public IActorPopulationManager ActorPopulationManager { get; set; }

        protected override void Start()
        {
            base.Start();

            ActorPopulationManager.RegisterVehicleSpawner(View);
        }

        void OnDestroy()
        {
            ActorPopulationManager.UnregisterVehicleSpawner(View);
        }
    }
}
