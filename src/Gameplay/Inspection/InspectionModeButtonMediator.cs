/*
 * On each click, toggles between ObserveTraffic and Inspection; in any other state the click does
 * nothing.
 */
using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.Inspection
{
    public class InspectionModeButtonMediator : ViewMediator<InspectionModeButton>
    {
        [Inject]
        public IGameplayStateProvider GameplayStateProvider { get; set; }

        protected override void Start()
        {
            base.Start();

            View.Clicked += OnButtonClicked;
        }

        private void OnButtonClicked()
        {
            switch(GameplayStateProvider.State)
            {
                case GameplayState.ObserveTraffic:
                    // Entering Inspection here shows no violation panel, because
                    // InspectionInputMediator shows it only when an actor is selected.
                    GameplayStateProvider.State = GameplayState.Inspection;
                    break;
                case GameplayState.Inspection:
                    GameplayStateProvider.State = GameplayState.ObserveTraffic;
                    break;
            }
        }
    }
}
