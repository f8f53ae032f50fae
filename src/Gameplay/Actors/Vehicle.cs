/*
 * Updates a vehicle's visuals each frame from the required VehicleNavigator. The brake lights
 * follow deceleration, the wheels spin with speed, and the trail shows while speed is above the
 * navigator's Speed. When the navigator is about to enter a turning path, a left or right signal
 * is chosen and blinks until the vehicle leaves that path. The class can also break and fix one
 * headlight and one brake light, and toggle a breach effect.
 */
using CyneRen.Configuration;
using CyneRen.Gameplay.Traffic;
using System;
using System.Collections;
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    [RequireComponent(typeof(VehicleNavigator))]
    [RequireComponent(typeof(TrailRenderer))]
    public class Vehicle : Actor
    {
        public GameObject PartsContainer;

        [Header("Wheels")]
        public GameObject[] Wheels;

        [Header("Headlights")]
        [Range(0f, 1f)]
        public float HeadlightsOnProbability;

        public GameObject HeadLightsContainer;
        public GameObject[] Headlights;
        /// <summary>
        /// At most one headlight is broken at a time. Null means none is broken.
        /// </summary>
        private GameObject brokenHeadlight;

        /// <summary>
        /// Reads activeInHierarchy, so it returns false whenever a parent is inactive, even if the
        /// container itself is active.
        /// </summary>
        public bool HeadlightsOn
        {
            get
            {
                return HeadLightsContainer.activeInHierarchy;
            }
            set
            {
                HeadLightsContainer.SetActive(value);
            }
        }

        private void InitHeadlights()
        {
            HeadlightsOn = false;

            // With a probability of 0.3, about 30% of vehicles start with their headlights on. A
            // probability of 0 never turns them on.
            if (UnityEngine.Random.Range(0f, 1f) < HeadlightsOnProbability)
            {
                HeadLightsContainer.SetActive(true);
                HeadlightsOn = true;
            }
        }

        /// <summary>
        /// Only breaks a lamp when none is broken yet, so repeated calls keep the same lamp off.
        /// Headlights must not be empty.
        /// </summary>
        public void BreakHeadlight()
        {
            if (brokenHeadlight == null)
            {
                brokenHeadlight = Headlights[UnityEngine.Random.Range(0, Headlights.Length)];
                // The lamp stays off on its own, so it stays dark even while its container is
                // switched on.
                brokenHeadlight.SetActive(false);
            }
        }

        /// <summary>
        /// Turns back on exactly the lamp broken earlier and clears the record, so a later call can
        /// break another.
        /// </summary>
        public void FixHeadlight()
        {
            if (brokenHeadlight != null)
            {
                brokenHeadlight.SetActive(true);
                brokenHeadlight = null;
            }
        }

        [Header("Brake Lights")]
        public GameObject BrakeLightsContainer;
        public GameObject[] BrakeLights;
        private GameObject brokenBrakeLight;

        public bool BrakeLightsOn
        {
            get
            {
                return BrakeLightsContainer.activeInHierarchy;
            }
            set
            {
                BrakeLightsContainer.SetActive(value);
            }
        }

        public void BreakBrakeLight()
        {
            if (brokenBrakeLight == null)
            {
                brokenBrakeLight = BrakeLights[UnityEngine.Random.Range(0, BrakeLights.Length)];
                brokenBrakeLight.SetActive(false);
            }
        }

        public void FixBrakeLight()
        {
            if (brokenBrakeLight != null)
            {
                brokenBrakeLight.SetActive(true);
                brokenBrakeLight = null;
            }
        }

        private void UpdateBrakeLights()
        {
            // Runs every frame from Update, so the brake lights are lit only while the navigator
            // reports deceleration.
            BrakeLightsOn = this.navigator.Decelerating;
        }

        /// <summary>
        /// Returns the world-space z position of the first brake light. BrakeLights must not be
        /// empty.
        /// </summary>
        public float BrakeLightDistanceToMid
        {
            get
            {
                return BrakeLights[0].transform.position.z;
            }
        }

        [Header("Turn Signals")]
        public GameObject TurnSignalLights;
        public GameObject TurnSignalLightLeft;
        public GameObject TurnSignalLightRight;

        [Range(0.5f, 2.0f)]
        public float TurnSignalPeriod;

        public bool TurnSignalLightsEnabled
        {
            get
            {
                return TurnSignalLights.activeInHierarchy;
            }
            set
            {
                TurnSignalLights.SetActive(value);
            }
        }

        /// <summary>
        /// These are bit flags, where Both equals Left | Right. TurnSignalControl checks each side
        /// with a bitwise AND.
        /// </summary>
        public const int TurnSignalNone     = 0x00;
        public const int TurnSignalLeft     = 0x01;
        public const int TurnSignalRight    = 0x02;
        public const int TurnSignalBoth     = 0x03;

        /// <summary>
        /// Set once the vehicle is on the turning path the signal was given for. Cleared, together
        /// with the signal, when the vehicle leaves that path.
        /// </summary>
        private bool startedTurning = false;
        /// <summary>
        /// Handle of the running blink loop, or null when none runs. The loop clears it itself when
        /// it ends.
        /// </summary>
        private Coroutine turnSignalControlCoroutine;
        private int turnSignal;
        public int TurnSignal 
        {
            get 
            {
                return turnSignal; 
            }
            set
            {
                // Values outside None to Both are ignored. Only one blink coroutine runs at a time,
                // and one starts only when it will blink, since one that ends at once would leave
                // its handle stored.
                if(TurnSignalNone <= value && value <= TurnSignalBoth)
                {
                    turnSignal = value;
                    if(turnSignalControlCoroutine == null && TurnSignalLightsEnabled && value != TurnSignalNone)
                    {
                        turnSignalControlCoroutine = StartCoroutine(TurnSignalControl());
                    }
                }
            }
        }

        private IEnumerator TurnSignalControl()
        {
            // The condition is checked once per full period. If the signal is set to None or the
            // lights are disabled, the current cycle finishes before the loop ends. A side changed
            // mid-cycle shows from the next cycle.
            while (TurnSignalLightsEnabled && TurnSignal != TurnSignalNone)
            {
                TurnSignalLightLeft.SetActive((TurnSignal & TurnSignalLeft) != 0x00);
                TurnSignalLightRight.SetActive((TurnSignal & TurnSignalRight) != 0x00);

                // Each period is half lit and half dark: a TurnSignalPeriod of 1.0 gives 0.5 s on
                // and 0.5 s off.
                yield return new WaitForSeconds(TurnSignalPeriod / 2.0f);

                TurnSignalLightLeft.SetActive(false);
                TurnSignalLightRight.SetActive(false);

                yield return new WaitForSeconds(TurnSignalPeriod / 2.0f);
            }

            turnSignalControlCoroutine = null;
        }

        /// <summary>
        /// Only single-side signals are tracked, and Both is never cleared here. A Left or Right
        /// signal is reset only after the vehicle has entered a turning path and then left it, so a
        /// signal set before the turn lasts through the turn.
        /// </summary>
        private void UpdateTurningSignalState()
        {
            if (TurnSignal == TurnSignalLeft || TurnSignal == TurnSignalRight)
            {
                if (!startedTurning)
                {
                    if (navigator.CurrentPath.IsTurningPath)
                    {
                        startedTurning = true;
                    }
                }
                else
                {
                    if (!navigator.CurrentPath.IsTurningPath)
                    {
                        startedTurning = false;
                        TurnSignal = TurnSignalNone;
                    }
                }
            }
        }

        [Header("Breach Effect")]
        public GameObject BreachEffect;

        /// <summary>
        /// Straight-line distance from the pivot to the headlight container. Added to
        /// DistanceToBack it gives Length, for example 2.0 + 1.5 = 3.5.
        /// </summary>
        public float DistanceToFront
        {
            get
            {
                return Vector3.Distance(this.transform.position, HeadLightsContainer.transform.position);
            }
        }

        public float DistanceToBack
        {
            get
            {
                return Vector3.Distance(this.transform.position, BrakeLightsContainer.transform.position);
            }
        }

        public float Length
        {
            get
            {
                return DistanceToFront + DistanceToBack;
            }
        }

        public void ToggleBreachEffect(bool on)
        {
            if(BreachEffect != null)
            {
                BreachEffect.SetActive(on);
            }
        }

        private TrailRenderer trail;

        private void RotateWheels()
        {
            if (!navigator.Paused)
            {
                foreach (GameObject wheel in Wheels)
                {
                    // Transform.Rotate works in local space by default. Each frame turns every
                    // wheel by CurrentSpeed × 5 degrees about its local x axis, so a speed of 4
                    // gives 20 degrees per frame.
                    wheel.transform.Rotate(Vector3.right, navigator.CurrentSpeed * 5f);
                }
            }
        }

        private void UpdateSpeedTrail()
        {
            // When the two speeds are equal, the trail stays off.
            trail.enabled = navigator.CurrentSpeed > navigator.Speed;
        }

        private VehicleNavigator navigator;

        private void InitNavigationEvents()
        {
            navigator = gameObject.GetComponent<VehicleNavigator>();

            navigator.WillChangePath += WillChangePath;
        }

        /// <summary>
        /// The navigator calls this before it switches path. The side is chosen from the current
        /// path's end direction and the next path's start direction.
        /// </summary>
        private void WillChangePath(NavigationPath nextPath)
        {
            if (nextPath.IsTurningPath)
            {
                Vector3 crossVector = Vector3.Cross(this.navigator.CurrentPath.EndDirection, nextPath.StartDirection);
                // In Unity's left-handed axes, the y of the cross product is negative for a left
                // turn. Going from forward (0,0,1) to left (-1,0,0) gives (0,-1,0). A y of zero,
                // as for straight ahead or a reversal, sets no signal.
                if (crossVector.y < 0)
                {
                    TurnSignal = TurnSignalLeft;
                }
                else if (crossVector.y > 0)
                {
                    TurnSignal = TurnSignalRight;
                }
            }
        }

        /// <summary>
        /// InitNavigationEvents must run before the first Update, because Update reads navigator
        /// every frame. A subclass that overrides Awake has to call base.Awake.
        /// </summary>
        protected virtual void Awake()
        {
            InitHeadlights();
            InitNavigationEvents();

            trail = gameObject.GetComponent<TrailRenderer>();
        }

        protected virtual void Update()
        {
            UpdateBrakeLights();
            UpdateTurningSignalState();
            RotateWheels();
            UpdateSpeedTrail();
        }
    }
}
