/*
 * Drives one traffic light. The RED, GREEN and AMBER constants index the light objects, and
 * SetSignalColour switches off the lit one before lighting the requested one and recording it in
 * CurrentSignal. Pedestrian signals show red when asked for amber.
 */
using UnityEngine;

namespace CyneRen.Gameplay.Traffic
{
    public class Signal : MonoBehaviour
    {
        public const int RED = 0, GREEN = 1, AMBER = 2;
        public bool IsPedestrianSignal;

        public GameObject RedLight;
        public GameObject GreenLight;
        public GameObject AmberLight;

        public int CurrentSignal { get; private set; }

        private GameObject activeLight;
        private readonly GameObject[] signalLights = new GameObject[3];

        /// <summary>
        /// Must run before SetSignalColour, since the lookup array is filled here.
        /// </summary>
        private void Awake()
        {
            signalLights[RED] = RedLight;
            signalLights[GREEN] = GreenLight;
            signalLights[AMBER] = AmberLight;

            activeLight = null;
        }

        public void SetSignalColour(int colour)
        {
            if (activeLight != null)
            {
                activeLight.SetActive(false);
            }

            // A colour outside 0 to 2 leaves every light off and CurrentSignal unchanged.
            if (colour >= RED && colour <= AMBER)
            {
                // Pedestrian signals have no AMBER light, they show RED instead.
                if (IsPedestrianSignal && colour == AMBER)
                {
                    activeLight = signalLights[RED];
                    CurrentSignal = RED;
                }
                else
                {
                    activeLight = signalLights[colour];
                    CurrentSignal = colour;
                }

                activeLight.SetActive(true);
            }
        }
    }
}
