/*
 * Subscribes to every ActorDetector under this object. When an actor enters one, it picks a random
 * violation from the inspector-set list and tries to apply it through the base breach logic. Horn
 * and loud-music violations are limited to one at a time. A flag blocks new ones while one is
 * active, and the flag is cleared when such a behaviour is removed.
 */
using UnityEngine;
using CyneRen.Gameplay.Actors;

namespace CyneRen.Gameplay.Violations.SpawnTime
{
  public class SpawnTimeViolationSystem : ViolationSystem
  {
    public enum SpawnTimeViolationType
    {
      /// <summary>
      /// These values are cast directly to Configuration.ViolationType, so each number has to equal
      /// the matching value there.
      /// </summary>
      BrakeLightFault = 1, DangerousLaneChanging = 2, DrivingOnSafetyLane = 3, DrunkDriver = 4, ExhaustSmoke = 5, FollowingDistance = 6, HeadlightFault = 7, IllegalHorn = 10, LoudMusic = 13, NoHelmetRider = 16, SpeedLimitViolation = 19, TurningWithoutSignal = 21
    }
    public SpawnTimeViolationType[] Violations;
    /// <summary>
    /// True while a horn or loud-music behaviour applied by this system is still attached to an
    /// actor.
    /// </summary>
    private bool noisyBreachActive;


    private void Awake()
    {
      ActorDetector[] detectors = transform.GetComponentsInChildren<ActorDetector>();
      foreach (ActorDetector detector in detectors)
      {
        detector.OnActorEntered += OnActorEnteredDetector;
      }
    }


    private void OnActorEnteredDetector(ActorDetector detector, Actor actor)
    {
      // With an empty list, nothing is ever applied.
      if (Violations.Length > 0)
      {
        // The integer Random.Range excludes its upper bound, so each list entry is equally likely;
        // a noisy pick while one is active is dropped rather than re-rolled.
        Configuration.ViolationType violationType = (Configuration.ViolationType)Violations[Random.Range(0, Violations.Length)];

        if (violationType == Configuration.ViolationType.IllegalHorn || violationType ==
          Configuration.ViolationType.LoudMusic)
        {
          if (noisyBreachActive)
          {
            return;
          }
        }

        // The flag is set only when the breach actually lands, which also depends on the
        // probability roll and on the actor accepting that violation.
        if (TryApplyBreach(actor, violationType))
        {
          if (violationType == Configuration.ViolationType.IllegalHorn || violationType ==
            Configuration.ViolationType.LoudMusic)
          {
            noisyBreachActive = true;
          }
        }
      }
    }

    protected override void OnViolationBehaviourRemoved(ViolationBehaviour behaviour)
    {
      if (behaviour.ViolationType == Configuration.ViolationType.IllegalHorn || behaviour.ViolationType == Configuration.ViolationType.LoudMusic)
      {
        noisyBreachActive = false;
      }
    }
  }
}
