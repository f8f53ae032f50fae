/*
 * Base for components that place violations on actors. TryApplyBreach adds the matching behaviour
 * component and subscribes to its removal event, and subclasses override
 * OnViolationBehaviourRemoved to react.
 */
using System;
using UnityEngine;
using CyneRen.Gameplay.Actors;

namespace CyneRen.Gameplay.Violations
{
  public abstract class ViolationSystem : MonoBehaviour
  {
    /// <summary>
    /// Chance from 0 to 1 that an eligible actor receives the violation; 0.1 gives about one in
    /// ten.
    /// </summary>
    public float BreachProbability = 0.1f;


    protected virtual bool TryApplyBreach(Actor actor, Configuration.ViolationType violationType)
    {
      // An actor holds at most one violation behaviour at a time and must accept this type; the
      // float Range includes both ends, so a probability of 1 always passes.
      if (actor.GetComponent<ViolationBehaviour>() == null && 
        actor.GetApplicableViolations().Contains(violationType) && 
        UnityEngine.Random.Range(0.0f, 1.0f) <= BreachProbability)
      {
        // add type
        Type behaviourType = ViolationBehaviour.GetViolationBehaviourType(violationType);
        if (behaviourType != null)
        {
          actor.gameObject.AddComponent(behaviourType);

          // The component is fetched by type right after adding it so this system can listen for
          // its removal.
          ViolationBehaviour behaviourComponent = actor.GetComponent(behaviourType) as ViolationBehaviour;
          if (behaviourComponent!=null)
          {
            behaviourComponent.OnViolationBehaviourRemoved += OnViolationBehaviourRemoved;
          }
          return true;
        }
      }
      return false;
    }

    protected virtual void OnViolationBehaviourRemoved(ViolationBehaviour behaviour) {}
  }
}
