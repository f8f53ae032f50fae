/*
 * Keeps a pedestrian navigator in step with the gameplay state: paused in the pause menu and
 * during inspection, and ten times faster while the state is Parking.
 */
using CyneRen.Gameplay.Actors;
using CyneRen.GameState;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace CyneRen.Gameplay.Traffic
{
    public class PedestrianNavigatorMediator : ViewMediator<PedestrianNavigator>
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
