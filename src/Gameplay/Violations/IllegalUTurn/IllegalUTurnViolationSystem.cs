/*
 * When an actor enters the decision detector and every turning area detector is empty, tries the
 * U-turn breach on it and gives the new behaviour the target path.
 */
using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Actors;
using CyneRen.Configuration;

using System.Linq;

namespace CyneRen.Gameplay.Violations.IllegalUTurn
{
  public class IllegalUTurnViolationSystem : ViolationSystem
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
      // All returns true for an empty array, so with no turning area detectors this check always
      // passes.
      if(TurningAreaDetectors.All(d => !d.IsOccupied))
      {
        if(TryApplyBreach(actor, ViolationType.IllegalUTurn))
        {
          IllegalUTurnBehaviour behaviour = actor.GetComponent<IllegalUTurnBehaviour>();
          behaviour.TargetPath = TargetPath;
        }
      }
    }
  }
}
