/*
 * Shows the tutorial from its first page whenever the gameplay state becomes Tutorial, and marks
 * the selected level's tutorial as displayed. Closing it returns the game to ObserveTraffic. The
 * state subscription made in Start is removed on destroy.
 */
using CyneRen.Gameplay.UI;
using CyneRen.GameState;
using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.Tutorial
{
    public class TutorialViewMediator : ViewMediator<TutorialView>
    {
        [Inject]
        public IGameStateManager GameStateManager { get; set; }
        [Inject]
        public IGameplayStateProvider GameplayStateProvider { get; set; }

        protected override void Start()
        {
            base.Start();

            View.Dismissed += OnTutorialDismissed;
            GameplayStateProvider.StateChanged += OnGameplayStateChanged;
        }

        private void OnDestroy()
        {
            GameplayStateProvider.StateChanged -= OnGameplayStateChanged;
        }

        // Handle gameplay state changes
        private void OnGameplayStateChanged(GameplayState newState)
        {
            if (newState == GameplayState.Tutorial)
            {
                View.GotoFirstPage();
                View.Visible = true;
                GameStateManager.SelectedLevel.TutorialDisplayed = true;
            }
        }

        private void OnTutorialDismissed()
        {
            GameplayStateProvider.State = GameplayState.ObserveTraffic;
        }
    }
}
