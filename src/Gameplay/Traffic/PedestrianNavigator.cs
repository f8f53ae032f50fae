/*
 * Moves a pedestrian along navigation paths through the navMove component and decides when it
 * crosses a road. Entering a RoadCrossDetector trigger may, by a random draw, switch it onto a
 * non-looping crossing path. ChangePath can hold it there with a paused mover while RoadCheckWait
 * polls the crossing's signal, and vehicles can push that wait back through DelayRoadCrossing.
 * Reaching the end of the crossing moves it onto PathAcross or a random linked path and blocks new
 * crossings for ten seconds. Update keeps the mover's speed at zero while the road is being
 * checked and scales it otherwise.
 */
using CyneRen.Gameplay.Actors;
using SWS;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace CyneRen.Gameplay.Traffic
{
    [RequireComponent(typeof(navMove))]
    public class PedestrianNavigator : Navigator
    {
        private navMove mover;
        private NavMeshAgent navMeshAgent;

        /// <summary>
        /// Set true just before WillCrossRoad is raised; a listener that sets it back to false
        /// cancels the crossing.
        /// </summary>
        public bool WillFollowCrossingPath;
        /// <summary>
        /// Handle of the running RoadCheckWait, kept so DelayRoadCrossing can stop and restart it.
        /// </summary>
        private Coroutine roadCheckWait;
        private const float RoadCheckWaitDuration = 3;

        // Opposite path for a road crossing path
        public NavigationPath PathAcross;

        // Road crossing variables
        private const float MinCrossInterval = 10;
        private Coroutine crossIntervalTimeout;
        /// <summary>
        /// True for MinCrossInterval seconds after a crossing ends; OnTriggerEnter ignores
        /// detectors while it is set.
        /// </summary>
        private bool recentlyCrossed = false;


        /// <summary>
        /// The mover and agent fields are only valid after this runs, since they are fetched here.
        /// </summary>
        protected override void AttachToSWS()
        {
            //Register event listeners
            base.AttachToSWS();

            mover = gameObject.GetComponent<navMove>();
            mover.OnMoveComplete += OnReachedPathEnd;

            navMeshAgent = GetComponent<NavMeshAgent>();
        }

        // Pedestrian events
        public event System.Action<PedestrianNavigator> WillCrossRoad;


        /// <summary>
        /// Returns whether the pedestrian is waiting for current road traffic to stop before crossing
        /// </summary>
        public bool CheckingRoadToCross { get; private set; }


        /// <summary>
        /// A null path leaves everything unchanged. A random loop starts from a random waypoint,
        /// other loop types from the first. A positive delay pauses the mover and starts
        /// RoadCheckWait with that delay as its polling interval, so the pedestrian stands still
        /// until the wait ends.
        /// </summary>
        private void ChangePath(NavigationPath path, bool moveToPath = false, navMove.LoopType loopType = navMove.LoopType.random, float delay = 0)
        {
            if (path != null)
            {
                LeaveCurrentPath();

                mover.loopType = loopType;
                mover.startPoint = loopType == navMove.LoopType.random ? Random.Range(0, path.Waypoints.Length) : 0;
                mover.moveToPath = moveToPath;
                mover.SetPath(path.PathManager);

                if (delay > 0)
                {
                    mover.Pause();
                    roadCheckWait = StartCoroutine(RoadCheckWait(delay));
                }
                
                CurrentPath = path;
                CurrentPath.Enter(this);
            }
        }

        public override void SwitchPath(NavigationPath path)
        {
            ChangePath(path);
        }

        /// <summary>
        /// On a signaled crossing the delay is 0 when the light is green or IgnoreRed is set,
        /// otherwise 0.5 seconds, which RoadCheckWait uses to recheck the signal until it turns
        /// green. On an unsignaled crossing the delay is 0 if the path is occupied and
        /// RoadCheckWaitDuration otherwise. The crossing path is followed once, with no loop.
        /// </summary>
        public void CrossRoad(NavigationPath crossingPath)
        {
            float delayDuration;

            // Check crossing path is ready to cross
            if (crossingPath.ControllerSignalGroup != null)
            {
                if (!IgnoreRed && crossingPath.ControllerSignalGroup.CurrentSignal != Signal.GREEN)
                {
                    InvokeOnStoppedForRed();
                }

                delayDuration = IgnoreRed ? 0 : (crossingPath.ControllerSignalGroup.CurrentSignal == Signal.GREEN ? 0 : 0.5f);
            }
            else
            {
                delayDuration = crossingPath.IsOccupied ? 0 : RoadCheckWaitDuration;
            }

            ChangePath(crossingPath, true, navMove.LoopType.none, delayDuration);
        }

        // Called by vehicles wanting to cross
        public void DelayRoadCrossing()
        {
            // Only acts while a road check is running; it restarts the wait at the full
            // RoadCheckWaitDuration, so each call from a vehicle gives it another three seconds to
            // pass.
            if (CheckingRoadToCross)
            {
                if (roadCheckWait != null)
                {
                    StopCoroutine(roadCheckWait);
                }
                roadCheckWait = StartCoroutine(RoadCheckWait(RoadCheckWaitDuration));
            }
        }

        /// <summary>
        /// Sleeps for duration, then rechecks: on a signaled path it keeps looping until the signal
        /// is green, on an unsignaled one it ends after the first wait. While it runs
        /// CheckingRoadToCross is true, which makes AdjustSpeed hold the speed at zero.
        /// </summary>
        public IEnumerator RoadCheckWait(float duration)
        {
            CheckingRoadToCross = true;

            while (CheckingRoadToCross)
            {
                yield return new WaitForSeconds(duration);
                // If crossing path is signaled, check signal
                if (CurrentPath.ControllerSignalGroup != null)
                {
                    if (CurrentPath.ControllerSignalGroup.CurrentSignal == Signal.GREEN)
                    {
                        CheckingRoadToCross = false;
                    }
                }
                // Otherwise stop checking after the wait
                else
                {
                    CheckingRoadToCross = false;
                }
            }

            // While gameplay is paused the mover stays paused; unpausing resumes it.
            if (!Paused)
            {
                mover.Resume();
            }
        }

        /// <summary>
        /// Started when a crossing ends, so a pedestrian cannot start another crossing for
        /// MinCrossInterval seconds.
        /// </summary>
        public IEnumerator CrossIntervalTimeout()
        {
            recentlyCrossed = true;
            yield return new WaitForSeconds(MinCrossInterval);
            recentlyCrossed = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            RoadCrossDetector roadCrossDetector = other.GetComponent<RoadCrossDetector>();
            // A detector triggers a crossing only if none happened recently, it is not marked
            // illegal and a random draw falls below its CrossingProbability; at 0.5 about half of
            // the entries cross.
            if (roadCrossDetector != null && !recentlyCrossed && !roadCrossDetector.IsIllegal && Random.Range(0f, 1f) < roadCrossDetector.CrossingProbability)
            {
                WillFollowCrossingPath = true;

                if (WillCrossRoad != null)
                {
                    WillCrossRoad(this);
                }
                // Check if no one canceled the crossing
                if (WillFollowCrossingPath)
                {
                    CrossRoad(roadCrossDetector.CrossingPath);
                }
            }
        }

        private void OnReachedPathEnd()
        {
            // In this class only CrossRoad sets LoopType.none, so this branch runs when a crossing
            // path has been finished.
            if (mover.loopType == navMove.LoopType.none)
            {
                // Stop ignoring signals on opposite path
                IgnoreRed = false;

                // Start road cross timeout delay
                StartCoroutine(CrossIntervalTimeout());

                // Switch to opposide path or a predecided random path
                ChangePath(PathAcross != null ? PathAcross : CurrentPath.GetRandomLinkedPath(), true);
            }
        }

        public override bool Paused
        {
            get { return base.Paused; }
            set
            {
                base.Paused = value;

                if (paused)
                {
                    mover.Pause();
                }
                else
                {
                    mover.Resume();
                }
            }
        }

        private void AdjustSpeed()
        {
            if (CheckingRoadToCross || CurrentPath == null)
            {
                mover.ChangeSpeed(0);
            }
            else if (CurrentPath != null)
            {
                // With Speed 2 and all multipliers 1, a pedestrian on an off-mesh link moves at 2
                // × 0.3 = 0.6.
                float offMeshMultiplier = navMeshAgent.isOnOffMeshLink ? 0.3f : 1;

                mover.ChangeSpeed(Speed * SpeedMultiplier * CurrentPath.SpeedMultiplier * offMeshMultiplier);
            }
        }

        private void Update()
        {
            AdjustSpeed();
        }
    }
}
