/*
 * Pauses the vehicle in the pause menu and during inspection and makes it ten times faster in the
 * Parking state, through the navigator's Paused and SpeedMultiplier.
 */
using strange.extensions.mediation.impl;
using CyneRen.GameState;
using CyneRen.Gameplay.Actors;

namespace CyneRen.Gameplay.Traffic
{
    public class VehicleNavigatorMediator : ViewMediator<VehicleNavigator>
    {
        [Inject]
        public IGameplayStateProvider GameplayStateProvider { get; set; }

        protected override void UpdateView()
        {
            View.Paused = GameplayStateProvider.State == GameplayState.PauseMenu || GameplayStateProvider.State == GameplayState.Inspection;
            View.SpeedMultiplier = GameplayStateProvider.State == GameplayState.Parking ? 10 : 1;
        }
    }
}
