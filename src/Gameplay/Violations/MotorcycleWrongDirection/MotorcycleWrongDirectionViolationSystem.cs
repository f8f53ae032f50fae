/*
 * Every actor entering this object's detector gets a wrong-direction breach attempt with no other
 * check. On success the new behaviour receives the wrong-direction path, whose setter queues it as
 * the navigator's next path.
 */
using UnityEngine;

using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Actors;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.MotorcycleWrongDirection
{
  [RequireComponent(typeof(ActorDetector))]
  public class MotorcycleWrongDirectionViolationSystem : ViolationSystem
  {
    public NavigationPath WrongDirectionPath;

    private void Awake()
    {
      GetComponent<ActorDetector>().OnActorEntered += OnActorEnteredDecisionDetector;
    }

    private void OnActorEnteredDecisionDetector(ActorDetector detector, Actor actor)
    {
      if(TryApplyBreach(actor, ViolationType.MotorcycleWrongDirection))
      {
        MotorcycleWrongDirectionBehaviour behaviour = actor.GetComponent<MotorcycleWrongDirectionBehaviour>();
        behaviour.WrongDirectionPath = WrongDirectionPath;
      }
    }
  }
}
