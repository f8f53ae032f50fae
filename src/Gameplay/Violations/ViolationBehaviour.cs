/*
 * Base for violation components added to an actor's GameObject. It maps each violation type to its
 * behaviour class and runs an optional countdown that destroys the component at zero. It raises
 * OnViolationBehaviourRemoved from OnDestroy so the system that applied the violation can react.
 * The countdown advances only while the navigator isn't paused. Subclasses override Awake, Update
 * and OnDestroy and call the base versions, because the base sets Navigator in Awake and raises
 * the removal event on destroy.
 */
using UnityEngine;
using System;
using CyneRen.Configuration;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Violations.IgnorePriorityVehicle;
using CyneRen.Gameplay.Violations.IgnoreRedVehicle;
using CyneRen.Gameplay.Violations.IllegalParking;
using CyneRen.Gameplay.Violations.IllegalUTurn;
using CyneRen.Gameplay.Violations.MotorcycleOnPavement;
using CyneRen.Gameplay.Violations.MotorcycleWrongDirection;
using CyneRen.Gameplay.Violations.PedestrianNotUsingFootbridge;
using CyneRen.Gameplay.Violations.PedestrianWalksOnRoad;
using CyneRen.Gameplay.Violations.SpawnTime;
using CyneRen.Gameplay.Violations.TurningFromOuterLane;
using CyneRen.Gameplay.Traffic;

namespace CyneRen.Gameplay.Violations
{
  [RequireComponent(typeof(Navigator))]
  public abstract class ViolationBehaviour : MonoBehaviour
  {
    /// <summary>
    /// Timeout in seconds that subclasses assign once their effect starts, as
    /// TurningFromOuterLaneBehaviour does after its turn.
    /// </summary>
    protected const float TemporaryBehaviourTimeoutDuration = 4.0f;


    /// <summary>
    /// Returns null for any type without a case, and TryApplyBreach then adds nothing; note that
    /// DrivingOnHardShoulder maps to DrivingOnSafetyLaneBehaviour.
    /// </summary>
    public static Type GetViolationBehaviourType(ViolationType violationType)
    {
      Type behaviourType = null;
      switch (violationType)
      {
        case ViolationType.BrakeLightFault:
          behaviourType = typeof(BrakeLightFaultBehaviour);
          break;
        case ViolationType.DangerousLaneChanging:
          behaviourType = typeof(DangerousLaneChangingBehaviour);
          break;
        case ViolationType.DrivingOnHardShoulder:
          behaviourType = typeof(DrivingOnSafetyLaneBehaviour);
          break;
        case ViolationType.DrunkDriver:
          behaviourType = typeof(DrunkDriverBehaviour);
          break;
        case ViolationType.ExhaustSmoke:
          behaviourType = typeof(ExhaustSmokeBehaviour);
          break;
        case ViolationType.FollowingTooClosely:
          behaviourType = typeof(FollowingDistanceViolationBehaviour);
          break;
        case ViolationType.HeadlightFault:
          behaviourType = typeof(HeadlightFaultBehaviour);
          break;
        case ViolationType.IgnoreEmergencyVehicles:
          behaviourType = typeof(IgnorePriorityVehiclesBehaviour);
          break;
        case ViolationType.IgnoreRedVehicle:
          behaviourType = typeof(IgnoreRedVehicleBehaviour);
          break;
        case ViolationType.IllegalHorn:
          behaviourType = typeof(IllegalHornBehaviour);
          break;
        case ViolationType.IllegalParking:
          behaviourType = typeof(IllegalParkingBehaviour);
          break;
        case ViolationType.IllegalUTurn:
          behaviourType = typeof(IllegalUTurnBehaviour);
          break;
        case ViolationType.LoudMusic:
          behaviourType = typeof(LoudMusicBehaviour);
          break;
        case ViolationType.MotorcycleOnPavement:
          behaviourType = typeof(MotorcycleOnPavementBehaviour);
          break;
        case ViolationType.MotorcycleWrongDirection:
          behaviourType = typeof(MotorcycleWrongDirectionBehaviour);
          break;
        case ViolationType.NoHelmetRider:
          behaviourType = typeof(NoHelmetRiderBehaviour);
          break;
        case ViolationType.PedestrianNotUsingFootbridge:
          behaviourType = typeof(PedestrianNotUsingFootbridgeBehaviour);
          break;
        case ViolationType.PedestrianWalksOnRoad:
          behaviourType = typeof(PedestrianWalksOnRoadBehaviour);
          break;
        case ViolationType.SpeedLimitViolation:
          behaviourType = typeof(SpeedLimitViolationBehaviour);
          break;
        case ViolationType.TurningFromOuterLane:
          behaviourType = typeof(TurningFromOuterLaneBehaviour);
          break;
        case ViolationType.TurningWithoutSignal:
          behaviourType = typeof(TurningWithoutSignalBehaviour);
          break;
      }
      return behaviourType;
    }


    /// <summary>
    /// Seconds left before self-removal; zero or below, including the default -1, means no
    /// countdown runs and the behaviour stays until something else destroys it.
    /// </summary>
    public float TimeoutDuration = -1.0f;

    /// <summary>
    /// ViolationSystem.TryApplyBreach subscribes to this right after adding the component.
    /// </summary>
    public event Action<ViolationBehaviour> OnViolationBehaviourRemoved;


    protected Navigator Navigator;


    public abstract ViolationType ViolationType 
    { 
      get; 
    }


    protected virtual void Awake()
    {
      Navigator = GetComponent<Navigator>();
    }

    protected virtual void Update()
    {
      if (TimeoutDuration > 0.0f && !Navigator.Paused)
      {
        // For example, 4.0 seconds at 60 unpaused frames per second lasts about 240 frames; paused
        // frames don't count.
        TimeoutDuration -= Time.deltaTime;

        if (TimeoutDuration <= 0.0f)
        {
          // This removes only the component, not the GameObject, and Unity then calls OnDestroy,
          // which raises the removal event.
          Destroy(this);
        }
      }
    }

    protected virtual void OnDestroy()
    {
      // The check skips raising the event when nothing has subscribed.
      if (OnViolationBehaviourRemoved != null)
      {
        OnViolationBehaviourRemoved(this);
      }
    }
  }
}
