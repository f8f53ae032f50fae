/*
 * When an actor enters the decision detector and the incoming cars detector is empty, tries the
 * walking-on-road breach and hands the new behaviour its two paths.
 */
using UnityEngine;

using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Actors;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.PedestrianWalksOnRoad
{
  public class PedestrianWalksOnRoadViolationSystem : ViolationSystem
  {
    public NavigationPath TargetVehiclePath;
    public NavigationPath ReturnToPavementPath;
    public ActorDetector DecisionDetector;
    public ActorDetector IncomingCarsDetector;

    private void Awake()
    {
      DecisionDetector.OnActorEntered += OnActorEnteredDecisionDetector;
    }

    private void OnActorEnteredDecisionDetector(ActorDetector detector, Actor actor)
    {
      if(!IncomingCarsDetector.IsOccupied)
      {
        if(TryApplyBreach(actor, ViolationType.PedestrianWalksOnRoad))
        {
          var behaviour = actor.GetComponent<PedestrianWalksOnRoadBehaviour>();
          behaviour.TargetVehiclePath = TargetVehiclePath;
          // Assigned after TargetVehiclePath, whose setter calls CrossRoad, so this return path is
          // what stays in the navigator's PathAcross.
          behaviour.ReturnToPavementPath = ReturnToPavementPath;
        }
      }
    }

    private void OnDrawGizmos()
    {
      // Draws a magenta editor line from this system to its vehicle path.
      if (TargetVehiclePath != null)
      {
        Gizmos.color = new Color(1, 0, 1);
        Gizmos.DrawLine (transform.position, TargetVehiclePath.transform.position);
      }
    }
  }
}
