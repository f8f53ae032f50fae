/*
 * Plays the result sound for each inspection the resolver reports, subscribing on Start and
 * unsubscribing when the object is destroyed.
 */
using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.Inspection
{
    public class InspectionOutputMediator : ViewMediator<InspectionOutput>
    {
        [Inject]
        public IInspectionResolver InspectionResolver { get; set; }

        protected override void Start()
        {
            base.Start();

            InspectionResolver.OnInspection += OnInspection;
        }

        void OnDestroy()
        {
            InspectionResolver.OnInspection -= OnInspection;
        }

        private void OnInspection(InspectionResult inspectionResult)
        {
            View.PlayResultSound(inspectionResult.Successful);
        }
    }
}
