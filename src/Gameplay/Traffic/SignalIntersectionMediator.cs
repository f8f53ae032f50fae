/*
 * Stops the intersection's signal cycle while the game is in the pause menu or in inspection.
 */
using strange.extensions.mediation.impl;
using CyneRen.GameState;

namespace CyneRen.Gameplay.Traffic
{
    public class SignalIntersectionMediator : ViewMediator<SignalIntersection>
    {
        [Inject]
        public IGameplayStateProvider GameplayStateProvider { get; set; }

        protected override void UpdateView()
        {
            View.Paused = GameplayStateProvider.State == GameplayState.PauseMenu || GameplayStateProvider.State == GameplayState.Inspection;
        }
    }
}
