/*
 * Shows the congratulations panel when the gameplay state becomes LevelComplete and turns its
 * buttons into state changes. Dismissing returns to ObserveTraffic, and asking for the next level
 * sets EndOfGameplay. The state subscription made in Start is removed when the mediator is
 * destroyed.
 */
using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.UI
{
    public class CongratsPanelMediator : ViewMediator<CongratsPanel>
    {
        [Inject]
        public IGameplayStateProvider GameplayStateProvider { get; set; }

        protected override void Start()
        {
            base.Start();

            View.Dismissed += OnPanelDismissed;
            View.NextLevelRequested += OnNextLevelRequested;
            GameplayStateProvider.StateChanged += OnGameplayStateChanged;
        }

        private void OnDestroy()
        {
            GameplayStateProvider.StateChanged -= OnGameplayStateChanged;
        }

        // Handle gameplay state changes
        private void OnGameplayStateChanged(GameplayState newState)
        {
            if (newState == GameplayState.LevelComplete)
            {
                View.Visible = true;
            }
        }

        private void OnPanelDismissed()
        {
            GameplayStateProvider.State = GameplayState.ObserveTraffic;
        }

        private void OnNextLevelRequested()
        {
            GameplayStateProvider.State = GameplayState.EndOfGameplay;
        }
    }
}
