/*
 * Links the GameplayCamera to gameplay services. On Start it tweens the camera to gameplay
 * distance over the selected level's initialisation duration. After that it focuses on selected
 * actors and focuses or restores the camera as the gameplay state changes.
 */
using CyneRen.Configuration;
using CyneRen.Gameplay.Actors;
using CyneRen.GameState;
using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.Camera
{
    public class GameplayCameraMediator : ViewMediator<GameplayCamera>
    {
        [Inject]
        public ConfigurationData ConfigurationData { get; set; }

        [Inject]
        public IActorInteraction ActorInteraction { get; set; }

        [Inject]
        public IGameStateManager GameStateManager { get; set; }

        [Inject]
        public IGameplayStateProvider GameplayStateProvider { get; set; }

        protected override void Start()
        {
            base.Start();

            // GameplayStateSystem waits this same InitialisationDuration before it switches to
            // ObserveTraffic.
            View.MoveToGameplayDistance(ConfigurationData.Levels[GameStateManager.SelectedLevel.LevelNo].InitialisationDuration);

            ActorInteraction.ActorSelected += OnActorSelected;
            GameplayStateProvider.StateChanged += OnGameplayStateChanged;
        }

        private void OnActorSelected(Actor actor)
        {
            View.FocusCameraOnActor(actor);
        }

        private void OnGameplayStateChanged(GameplayState newState)
        {
            // Movement is blocked on every state change, and only ObserveTraffic turns it back on,
            // so every other state, listed or not, leaves the camera fixed.
            View.CanMove = false;

            switch (newState)
            {
                case GameplayState.DisplayLandmarkInfo:
                    // The camera focuses on the look-at point and distance that the active
                    // landmark pin supplies.
                    View.FocusCamera(GameplayStateProvider.ActiveLandmarkPin.LandmarkFocusCameraLookAt, GameplayStateProvider.ActiveLandmarkPin.LandmarkFocusCameraDistance);
                    break;
                case GameplayState.ObserveTraffic:
                    View.ReturnToGameplayFocus();

                    View.CanMove = true;
                    break;
                case GameplayState.DisplayInspectionResult:
                    View.ReturnToGameplayFocus();
                    break;
            }
        }
    }
}
