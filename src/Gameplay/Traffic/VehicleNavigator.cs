/*
 * Drives a vehicle along spline paths through splineMove and handles queuing, signals and
 * pedestrians. Each frame Update measures the distance travelled on the current path and sets the
 * speed. Two thirds along, it announces the chosen next path. When the front bumper reaches the
 * end, it starts TryProceedToNextPath, which polls until the next path may be entered and
 * registers the vehicle there. AdjustSpeed follows the vehicle ahead or, for the front vehicle,
 * brakes to a stop when the next path is blocked. When the mover finishes, SwitchPath moves onto
 * the next path and picks the following one.
 */
using CyneRen.Gameplay.Actors;
using SWS;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CyneRen.Gameplay.Traffic
{
    [RequireComponent(typeof(splineMove))]
    public class VehicleNavigator : Navigator
    {
        protected splineMove Mover;

        [Range(0.1f, 1f)]
        public float NextPathCheckPeriod = 0.5f;

        [Range(1, 50)]
        public float Acceleration = 5;

        [Range(0.1f, 5f)]
        public float FollowingDistanceMultiplier = 1;

        /// <summary>
        /// Setting this immediately picks a new next path from the current path.
        /// </summary>
        public bool KeepChangingLanes
        {
            get { return keepChangingLanes; }
            set
            {
                keepChangingLanes = value;
                SetNextPath();
            }
        }

        /// <summary>
        /// Used by SetNextPath only when KeepChangingLanes is off.
        /// </summary>
        public bool FollowOnlyPriorityPaths;
        private bool keepChangingLanes;

        /// <summary>
        /// When set, a vehicle waiting on road-checking pedestrians goes ahead;
        /// TryProceedToNextPath clears it after use, so it covers one crossing.
        /// </summary>
        public bool IgnorePedestrian;

        private Vehicle vehicle;
        /// <summary>
        /// True while TryProceedToNextPath is waiting; AdjustSpeed then holds the vehicle at a
        /// stop.
        /// </summary>
        private bool waitForClearance;
        private Vector3 previousPosition;
        /// <summary>
        /// Makes WillChangePath fire once per path, as reachedNextPathCheckPoint makes
        /// TryProceedToNextPath start once per path.
        /// </summary>
        private bool nearPathEnd;
        /// <summary>
        /// Distance along the current path at which the front bumper reaches the path end.
        /// </summary>
        private float nextPathCheckDistance;
        private bool reachedNextPathCheckPoint;

        protected override void AttachToSWS()
        {
            //Register event listeners
            base.AttachToSWS();

            Mover = gameObject.GetComponent<splineMove>();
            Mover.OnMoveComplete += OnReachedPathEnd;
        }

        // Vehicle events
        public delegate void WillChangePathHandler(NavigationPath nextPath);
        public event WillChangePathHandler WillChangePath;

        public event System.Action<VehicleNavigator> WillStopForPedestrian;

        public delegate void VehicleFollowEventHandler(VehicleNavigator follower, VehicleNavigator followed);
        public event VehicleFollowEventHandler OnFollowingVehicle;

        protected override void InitNavigation()
        {
            base.InitNavigation();
            nearPathEnd = false;
        }

        private void OnNearingPathEnd()
        {
            if (nextPath != null && WillChangePath != null)
            {
                WillChangePath(nextPath);
            }
        }

        /// <summary>
        /// With no next path the vehicle stays at the end of its path.
        /// </summary>
        private void OnReachedPathEnd()
        {
            if (nextPath != null)
            {
                SwitchPath(nextPath);
            }
        }

        /// <summary>
        /// Returns the distance along the path at which this vehicle must stop behind the given
        /// one. It takes the leader's distance travelled, minus its back offset, minus a gap of a
        /// quarter of its speed times FollowingDistanceMultiplier clamped to 0.5–10, minus this
        /// vehicle's front offset. Example: leader at 50 with back offset 2 and speed 8 gives a gap
        /// of 2; with a front offset of 2 the point is 44. No leader or no Vehicle gives infinity,
        /// meaning no limit.
        /// </summary>
        public float FollowingPointOfNavigator(VehicleNavigator followedVehicleNavigator)
        {
            if (followedVehicleNavigator != null)
            {
                Vehicle followedVehicle = followedVehicleNavigator.GetComponent<Vehicle>();

                // Distance of the back bumper of the front vehicle
                if (followedVehicle != null)
                {
                    return followedVehicleNavigator.DistanceTraveledOnCurrentPath - followedVehicle.DistanceToBack
                        - Mathf.Clamp(followedVehicleNavigator.CurrentSpeed / 4 * FollowingDistanceMultiplier, 0.5f, 10)
                        - vehicle.DistanceToFront;
                }
            }
            return float.PositiveInfinity;
        }

        /// <summary>
        /// Takes the last occupier of the next path that is not this vehicle; if it is a stopped
        /// vehicle, the space is where its queue ends, its following point plus this vehicle's
        /// front offset. Otherwise it is the next path's length, but never less than this vehicle's
        /// length, so an empty short path still fits. With no next path it is infinity.
        /// </summary>
        private float AvailableSpaceOnNextPath
        {
            get
            {
                // Return length of next path if vehicle is not occupying it yet.
                if (nextPath != null)
                {
                    VehicleNavigator lastVehicleNavForNextPath = null;
                    // Find the last other vehicle-navigator on next path
                    for (int i = nextPath.Occupiers.Count; i > 0; i--)
                    {
                        lastVehicleNavForNextPath = nextPath.Occupiers[i - 1] as VehicleNavigator;
                        if (lastVehicleNavForNextPath != this)
                        {
                            break;
                        }
                    }
                    if (lastVehicleNavForNextPath != null && lastVehicleNavForNextPath != this && lastVehicleNavForNextPath.CurrentSpeed == 0)
                    {
                        return FollowingPointOfNavigator(lastVehicleNavForNextPath) + vehicle.DistanceToFront;
                    }

                    // Otherwise return the length of the next path
                    return Mathf.Max(nextPath.Length, vehicle.Length);
                }
                return float.PositiveInfinity;
            }
        }

        /// <summary>
        /// True when the front vehicle should plan to stop at the path end: no room on the next
        /// path, a non-green signal on it, or, if it is unsignaled, any conflicting locales or a
        /// turn. Without a next path it stops only on a parking path.
        /// </summary>
        private bool WillStopAtPathEnd
        {
            get
            {
                if (nextPath != null)
                {
                    // If there is not enough space for the next path
                    if (AvailableSpaceOnNextPath < vehicle.Length)
                    {
                        return true;
                    }
                    // Otherwise
                    // If next path has a signal
                    else if (nextPath.ControllerSignalGroup != null)
                    {
                        return !(nextPath.ControllerSignalGroup.CurrentSignal == Signal.GREEN);
                    }
                    // If it's not signaled, consider conflicting locales and whether the turning path
                    else
                    {
                        return nextPath.ConflictingLocales.Count != 0 || nextPath.IsTurningPath;
                    }
                }

                return CurrentPath.IsParkingPath;
            }
        }

        // Keeps checking the next path until its signal is green, or its conflicting locales are clear
        // and there is enough space on it, then enters it.
        private IEnumerator TryProceedToNextPath()
        {
            if (nextPath != null)
            {
                bool proceed = false;
                // Rechecked every NextPathCheckPeriod seconds; the vehicle keeps moving meanwhile
                // until AdjustSpeed sees waitForClearance and brakes.
                while (!proceed)
                {
                    List<NavigationLocale> occupiedConflictingLocalesForNextPath = nextPath.GetOccupiedConflictingLocales();

                    // If next path has a signal, check green light.
                    if (nextPath.ControllerSignalGroup != null)
                    {
                        // On a signaled path only the light and IgnoreRed decide; the pedestrian
                        // checks below are reached only on unsignaled paths.
                        proceed = nextPath.ControllerSignalGroup.CurrentSignal == Signal.GREEN;
                        // A vehicle running the red still waits while a conflicting locale is
                        // occupied.
                        if (!proceed && IgnoreRed && occupiedConflictingLocalesForNextPath.Count == 0)
                        {
                            proceed = true;
                        }
                    }

                    // Else check conflicting locales are clear
                    else if (occupiedConflictingLocalesForNextPath.Count == 0 && AvailableSpaceOnNextPath >= vehicle.Length)
                    {
                        proceed = true;
                    }

                    // Else check who occupies the conflicting locales
                    else
                    {
                        List<VehicleNavigator> occupierVehicles = new List<VehicleNavigator>();
                        List<PedestrianNavigator> occupierPedestrians = new List<PedestrianNavigator>();

                        foreach (NavigationLocale conflictingLocale in occupiedConflictingLocalesForNextPath)
                        {
                            conflictingLocale.Occupiers.FindAll(occupier => (occupier is VehicleNavigator)).ForEach(navigator => occupierVehicles.Add((VehicleNavigator)navigator));
                            conflictingLocale.Occupiers.FindAll(occupier => (occupier is PedestrianNavigator)).ForEach(navigator => occupierPedestrians.Add((PedestrianNavigator)navigator));
                        }

                        // If there is no occupier vehicle but pedestrians, stop for pedestrians
                        if (occupierVehicles.Count == 0 && occupierPedestrians.Count > 0)
                        {
                            // If all the occupier pedestrians are crossing, give priority to vehicle if it will not ignore.
                            if (occupierPedestrians.All(pedestrian => pedestrian.CheckingRoadToCross))
                            {
                                // Raised on every poll while only road-checking pedestrians block
                                // the way; a listener can set IgnorePedestrian to let this vehicle
                                // through, and those pedestrians then restart their wait through
                                // DelayRoadCrossing.
                                if (WillStopForPedestrian != null)
                                {
                                    WillStopForPedestrian(this);
                                }

                                if (IgnorePedestrian)
                                {
                                    proceed = true;
                                    occupierPedestrians.ForEach(pedestrianNavigator => pedestrianNavigator.DelayRoadCrossing());
                                    IgnorePedestrian = false;
                                }
                            }
                        }
                    }

                    if (!proceed)
                    {
                        waitForClearance = true;
                        yield return new WaitForSeconds(NextPathCheckPeriod);
                    }
                }
                IgnoreRed = false;
                waitForClearance = false;

                // Entering before arrival makes the vehicle an occupier of the next path early, so
                // other vehicles' space checks already count it.
                nextPath.Enter(this);
            }
        }

        /// <summary>
        /// CurrentPath is set before SetNextPath and InitDistanceForCurrentPath because both read
        /// it. A zero speed is raised to 0.1 before the mover takes the new path, and AdjustSpeed
        /// then ramps it from there.
        /// </summary>
        public override void SwitchPath(NavigationPath path)
        {
            if (path != null)
            {
                LeaveCurrentPath();

                if (Mover.speed == 0)
                {
                    Mover.speed = 0.1f;
                }

                Mover.SetPath(path.PathManager);

                CurrentPath = path;

                SetNextPath();

                waitForClearance = false;

                InitDistanceForCurrentPath();

                CurrentPath.Enter(this);
            }
        }

        /// <summary>
        /// Tries a lane-change link or a priority link depending on the flags, then falls back to a
        /// random linked path; nextPath can still be null if the path has no links.
        /// </summary>
        private void SetNextPath()
        {
            nextPath = null;

            // If the vehicle should keep changing lanes and current path has lane changes
            if (KeepChangingLanes)
            {
                nextPath = CurrentPath.GetRandomLaneChangeLink();
            }
            // Otherwise if the vehicle is only following priority paths invoke GetPriorityPath
            else if (FollowOnlyPriorityPaths)
            {
                nextPath = CurrentPath.GetPriorityPathLink();
            }

            // Set next path randomly if there is no other link
            if (nextPath == null)
            {
                nextPath = CurrentPath.GetRandomLinkedPath();
            }
        }

        public float DistanceTraveledOnCurrentPath { get; private set; }

        private void InitDistanceForCurrentPath()
        {
            DistanceTraveledOnCurrentPath = 0;
            nearPathEnd = false;
            nextPathCheckDistance = CurrentPath.Length - vehicle.DistanceToFront;
            reachedNextPathCheckPoint = false;
            previousPosition = gameObject.transform.position;
        }

        /// <summary>
        /// Travel is measured from the change in position each frame, not from the spline. Reaching
        /// 66% of the path length fires OnNearingPathEnd once, and reaching nextPathCheckDistance
        /// starts TryProceedToNextPath once.
        /// </summary>
        private void UpdateDistance()
        {
            DistanceTraveledOnCurrentPath += Mathf.Abs((gameObject.transform.position - previousPosition).magnitude);
            previousPosition = gameObject.transform.position;

            if (DistanceTraveledOnCurrentPath >= CurrentPath.Length * 0.66f && !nearPathEnd)
            {
                OnNearingPathEnd();
                nearPathEnd = true;
            }

            if (DistanceTraveledOnCurrentPath >= nextPathCheckDistance && !reachedNextPathCheckPoint)
            {
                reachedNextPathCheckPoint = true;
                StartCoroutine(TryProceedToNextPath());
            }
        }

        public float CurrentSpeed
        {
            get { return Mover.speed; }
        }

        public bool Decelerating { get; private set; }

        /// <summary>
        /// Braking distance under constant acceleration: t = |Δv| / a, and distance = Δv·t/2 +
        /// target·t. From 10 to 0 at 5 gives t = 2 and 10 · 2 / 2 = 10.
        /// </summary>
        private float DistanceToTargetSpeed(float targetSpeed, float acceleration)
        {
            float speedDifference = targetSpeed > Mover.speed ? targetSpeed - Mover.speed : Mover.speed - targetSpeed;
            float timeToTargetSpeed = speedDifference / acceleration;

            return speedDifference * timeToTargetSpeed / 2 + targetSpeed * timeToTargetSpeed;
        }

        /// <summary>
        /// Acceleration needed to reach targetSpeed within distance, |v² − target²| / (2·distance):
        /// from 10 to 4 over 7 gives 6 · 14 / 14 = 6. AdjustSpeed calls it only when the distance
        /// is positive.
        /// </summary>
        private float AccelerationToTargetSpeedAtDistance(float targetSpeed, float distance)
        {
            return Mathf.Abs(CurrentSpeed - targetSpeed) * (CurrentSpeed + targetSpeed) / (2 * distance);
        }

        /// <summary>
        /// Starts from the path's speed limit and acceleration, then lowers the target. The
        /// occupier before this one in CurrentPath.Occupiers is treated as the vehicle ahead and
        /// followed. With no occupier before it, the vehicle brakes for WillStopAtPathEnd.
        /// </summary>
        private void AdjustSpeed()
        {
            if (CurrentPath != null)
            {
                // Set speed to the path speed limit
                float targetSpeed = Speed * SpeedMultiplier * CurrentPath.SpeedMultiplier;

                // Set change in speed according to acceleration value of the vehicle                
                float acceleration = Acceleration * SpeedMultiplier * CurrentPath.SpeedMultiplier;

                // Check the distance from the vehicle in front
                int vehicleIndex = CurrentPath.Occupiers.IndexOf(this);
                if (vehicleIndex > 0)
                {
                    VehicleNavigator navigatorAhead = CurrentPath.Occupiers[vehicleIndex - 1] as VehicleNavigator;
                    if (navigatorAhead != null)
                    {
                        // Trigger follow vehicle event
                        if (OnFollowingVehicle != null)
                        {
                            OnFollowingVehicle(this, navigatorAhead);
                        }

                        float followingPoint = FollowingPointOfNavigator(navigatorAhead);

                        // Already inside the following gap, the speed jumps to 90% of the leader's
                        // so the gap opens again.
                        if (DistanceTraveledOnCurrentPath >= followingPoint)
                        {
                            // Slow down to avoid crashing
                            targetSpeed = navigatorAhead.CurrentSpeed * 0.9f;

                            // Set speed directly to match with other car
                            Mover.ChangeSpeed(targetSpeed);
                        }
                        else
                        {
                            // No accident case, slow down according to distance
                            if (navigatorAhead.CurrentSpeed < CurrentSpeed)
                            {
                                // Set target directly to other car's speed
                                targetSpeed = navigatorAhead.CurrentSpeed;
                                // Decelerates so this vehicle matches the leader's speed just as
                                // it reaches the following point.
                                acceleration = AccelerationToTargetSpeedAtDistance(targetSpeed, followingPoint - DistanceTraveledOnCurrentPath);
                            }
                        }
                    }
                }
                // If it is the first car, check the next path and do a controlled stop if it will fail to proceed.
                else if (WillStopAtPathEnd)
                {
                    // Past the check point it stops hard only on a parking path or while waiting
                    // for clearance; otherwise it keeps the path speed while the coroutine
                    // decides.
                    if (reachedNextPathCheckPoint)
                    {
                        if (CurrentPath.IsParkingPath)
                        {
                            // Stop at the end of the parking path
                            targetSpeed = 0;
                            Mover.ChangeSpeed(0);
                            Decelerating = false;
                        }
                        else if (waitForClearance)
                        {
                            // A red stop is reported only while the vehicle still has speed and
                            // the next path's light is not green.
                            if (CurrentSpeed > 0 && nextPath.ControllerSignalGroup != null && nextPath.ControllerSignalGroup.CurrentSignal != Signal.GREEN)
                            {
                                InvokeOnStoppedForRed();
                            }

                            targetSpeed = 0;
                            Mover.ChangeSpeed(0);
                        }
                    }
                    else if (nextPathCheckDistance - DistanceTraveledOnCurrentPath <= DistanceToTargetSpeed(0, acceleration))
                    {
                        // Before the check point, braking starts once the distance left to it is
                        // no more than the braking distance at the current acceleration, so the
                        // vehicle can halt there.
                        targetSpeed = 0;
                    }
                }

                // Set speed if target speed is different
                if (Mover.speed != targetSpeed)
                {
                    // Moves toward the target by at most acceleration × deltaTime per frame,
                    // clamped between zero and the speed limit, and snaps to it when the step
                    // would overshoot: 8 towards 0 at acceleration 5 and deltaTime 0.02 gives 7.9.
                    float speedDifference = targetSpeed - Mover.speed;

                    Decelerating = speedDifference < 0;
                    float maxSpeedStep = acceleration * Time.deltaTime;

                    Mover.ChangeSpeed(Mathf.Abs(speedDifference) < maxSpeedStep ?
                        targetSpeed :
                        Mathf.Clamp(
                            Mover.speed + (Mathf.Sign(speedDifference)) * maxSpeedStep,
                            0,
                            Speed * SpeedMultiplier * CurrentPath.SpeedMultiplier
                        )
                    );
                }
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
                    Mover.Pause();
                }
                else
                {
                    Mover.Resume();
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Caches the Vehicle whose length and bumper offsets the spacing calculations use.
            vehicle = GetComponent<Vehicle>();
        }

        private void Update()
        {
            // While paused neither distance nor speed is updated.
            if (!Paused)
            {
                UpdateDistance();
                AdjustSpeed();
            }
        }
    }
}
