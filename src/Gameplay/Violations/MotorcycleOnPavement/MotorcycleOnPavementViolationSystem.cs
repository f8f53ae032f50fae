/*
 * Every actor entering the detector on this object gets a pavement breach attempt with no other
 * condition. On success the new behaviour is handed the pavement path, whose setter queues it as
 * the navigator's next path.
 */
using UnityEngine;

using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Actors;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.MotorcycleOnPavement
{
  [RequireComponent(typeof(ActorDetector))]
  public class MotorcycleOnPavementViolationSystem : ViolationSystem
  {
    public NavigationPath PavementPath;

    private void Awake()
    {
      GetComponent<ActorDetector>().OnActorEntered += OnActorEnteredDecisionDetector;
    }

    private void OnActorEnteredDecisionDetector(ActorDetector detector, Actor actor)
    {
      if(TryApplyBreach(actor, ViolationType.MotorcycleOnPavement))
      {
        MotorcycleOnPavementBehaviour behaviour = actor.GetComponent<MotorcycleOnPavementBehaviour>();
        behaviour.PavementPath = PavementPath;
      }
    }
  }
}
