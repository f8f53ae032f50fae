/*
 * Listens to the first actor detector under this object. When an actor enters, the parking path is
 * free and the actor has no violation behaviour yet, it tries the parking breach and hands the new
 * behaviour the parking path.
 */
using UnityEngine;
using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Actors;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.IllegalParking
{
  public class IllegalParkingViolationSystem : ViolationSystem
  {
    public NavigationPath ParkingPath;

    private void Awake()
    {
      var decisionDetector = GetComponentInChildren<ActorDetector> ();
      if(decisionDetector)
      {
        decisionDetector.OnActorEntered += OnActorEnteredDecisionDetector;
      }
    }

    private void OnActorEnteredDecisionDetector(ActorDetector detector, Actor actor)
    {
      if(!ParkingPath.IsOccupied && actor.GetComponent<ViolationBehaviour>() == null)
      {
        if(TryApplyBreach(actor, ViolationType.IllegalParking))
        {
          IllegalParkingBehaviour behaviour = actor.GetComponent<IllegalParkingBehaviour>();
          behaviour.ParkingPath = ParkingPath;
        }
      }
    }
  }
}
