/*
 * Sets the same colour on every Signal under this object at once. The durations are seconds, read
 * by SignalIntersection while this group is green or amber.
 */
using UnityEngine;

namespace CyneRen.Gameplay.Traffic
{
    public class SignalGroup : MonoBehaviour
    {
        public int AmberDuration = 2;
        public int GreenDuration = 5;

        private Signal[] signals;
        private int currentSignal;

        public int CurrentSignal
        {
            get { return currentSignal; }
            set
            {
                currentSignal = value;
                foreach (Signal signal in signals)
                {
                    signal.SetSignalColour(currentSignal);
                }
            }
        }

        private void Awake()
        {
            // Also picks up a Signal on this object itself.
            signals = GetComponentsInChildren<Signal>();
        }
    }
}
