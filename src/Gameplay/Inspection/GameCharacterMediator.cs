/*
 * Drives the GameCharacter from the gameplay state. Inspection shows the inspect pose;
 * DisplayInspectionResult shows a success or failure pose with a localised message;
 * DisplayGameplayResult shows the timeout pose and message; every other state goes back to observe
 * and hides speech. The latest inspection outcome is cached from the resolver's OnInspection event
 * and read when the state reaches DisplayInspectionResult. The event must therefore fire before
 * that switch; InspectionInputMediator calls Inspect before it switches.
 */
using CyneRen.Language;
using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.Inspection
{
    public class GameCharacterMediator : ViewMediator<GameCharacter>
    {
        [Inject]
        public IGameplayStateProvider GameplayStateProvider { get; set; }

        [Inject]
        public IInspectionResolver InspectionResolver { get; set; }

        [Inject]
        public ILocalisedStringProvider LocalisedStringProvider { get; set; }

        /// <summary>
        /// Holds the outcome of the most recent inspection and keeps it until the next OnInspection
        /// event.
        /// </summary>
        private bool inspectionResultSuccess;

        protected override void Start()
        {
            base.Start();

            InspectionResolver.OnInspection += OnInspection;
            GameplayStateProvider.StateChanged += OnGameplayStateChanged;
        }

        void OnDestroy()
        {
            // Both services are singletons that outlive this object, so the handlers are removed
            // here to stop them calling into a destroyed mediator.
            InspectionResolver.OnInspection -= OnInspection;
            GameplayStateProvider.StateChanged -= OnGameplayStateChanged;
        }

        private void OnGameplayStateChanged(GameplayState newState)
        {
            // The provider sets State before it raises the event, so this is the same value as
            // newState at that moment.
            switch (GameplayStateProvider.State)
            {
                case GameplayState.Inspection:
                    View.HideGameCharacterSpeech();
                    View.CurrentPose = GameCharacter.Pose.Inspect;
                    break;
                case GameplayState.DisplayInspectionResult:
                    View.CurrentPose = inspectionResultSuccess ? GameCharacter.Pose.Success : GameCharacter.Pose.Failure;

                    // The message key follows the cached outcome, so pose and message always
                    // agree.
                    var localKey = inspectionResultSuccess ? "violation-detection-success-message" : "violation-detection-failure-message";
                    View.DisplayGameCharacterSpeech(LocalisedStringProvider.GetLocalisedString(localKey));
                    break;
                case GameplayState.DisplayGameplayResult:
                    View.CurrentPose = GameCharacter.Pose.Timeout;
                    View.DisplayGameCharacterSpeech(LocalisedStringProvider.GetLocalisedString("gameplay-timeout"));
                    break;
                default:
                    View.HideGameCharacterSpeech();
                    View.CurrentPose = GameCharacter.Pose.Observe;
                    break;
            }
        }

        private void OnInspection(InspectionResult inspectionResult)
        {
            inspectionResultSuccess = inspectionResult.Successful;
        }
    }
}
