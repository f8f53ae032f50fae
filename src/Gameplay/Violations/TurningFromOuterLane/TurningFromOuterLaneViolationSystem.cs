/*
 * When an actor reaches the decision detector while no turning-area detector is occupied, tries to
 * apply the turning-from-outer-lane violation. On success, it hands the added behaviour the
 * configured target path.
 */
using System.Linq;
using UnityEngine;
using CyneRen.Configuration;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;

namespace CyneRen.Gameplay.Violations.TurningFromOuterLane
{
  public class TurningFromOuterLaneViolationSystem : ViolationSystem
  {
    public NavigationPath TargetPath;
    public ActorDetector DecisionDetector;
    public ActorDetector[] TurningAreaDetectors;


    private void Awake()
    {
      DecisionDetector.OnActorEntered += OnActorEnteredDecisionDetector;
    }

    private void OnActorEnteredDecisionDetector(ActorDetector detector, Actor actor)
    {
      // All returns true for an empty array, so with no turning-area detectors every entering
      // actor is a candidate.
      if (TurningAreaDetectors.All(d => !d.IsOccupied))
      {
        if (TryApplyBreach(actor, ViolationType.TurningFromOuterLane))
        {
          actor.GetComponent<TurningFromOuterLaneBehaviour>().TargetPath = TargetPath;
        }
      }
    }
  }
}
