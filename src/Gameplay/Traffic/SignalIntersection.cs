/*
 * Cycles the child signal groups so that each step gives one group green or amber and all others
 * red. Update advances to the next step when the timer passes that step's duration, and does
 * nothing while Paused.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.Traffic
{
    public class SignalIntersection : View
    {
        private SignalGroup[] signalGroups;
        private float signalTimer;
        private int currentSignalStep;

        /// <summary>
        /// There are two steps per group, even for green and odd for amber: with three groups the
        /// steps run 0 to 5, and step 3 means group 1 on amber.
        /// </summary>
        private int ActiveSignalGroup { get { return currentSignalStep / 2; } }
        private bool InAmberStep { get { return (currentSignalStep % 2) == 1; } }
        private int CurrentSignalDuration
        {
            get
            {
                return InAmberStep ? signalGroups[ActiveSignalGroup].AmberDuration : signalGroups[ActiveSignalGroup].GreenDuration;
            }
        }

        public bool Paused = false;

        private void SwitchSignals()
        {
            for (int i = 0; i < signalGroups.Length; i++)
            {
                signalGroups[i].CurrentSignal = (i == ActiveSignalGroup) ? (InAmberStep ? Signal.AMBER : Signal.GREEN) : Signal.RED;
            }
        }

        protected override void Awake()
        {
            base.Awake();

           signalGroups = GetComponentsInChildren<SignalGroup>();
        }

        protected override void Start()
        {
            base.Start();

            currentSignalStep = 0;
            SwitchSignals();
        }

        private void Update()
        {
            if (!Paused)
            {
                signalTimer += Time.deltaTime;

                if (signalTimer >= CurrentSignalDuration)
                {
                    // Start next step
                    currentSignalStep = (currentSignalStep + 1) % (signalGroups.Length * 2);
                    // The timer restarts from zero, so time past the duration is dropped.
                    signalTimer = 0;

                    SwitchSignals();
                }
            }
        }
    }
}
