/*
 * Trigger volume that counts the actors inside it and raises entered and left events. Colliders
 * without an Actor component are ignored, and IsOccupied is true while the count is non-zero.
 */
using UnityEngine;

using CyneRen.Gameplay.Actors;

namespace CyneRen.Gameplay.Violations
{
  [RequireComponent(typeof(Collider))]
  public class ActorDetector : MonoBehaviour
  {
    public event ActorDetectorEventHandler OnActorEntered;
    public event ActorDetectorEventHandler OnActorLeft;
    public Color GizmoColor;

    public bool IsOccupied
    {
      get { return actorsOnDetector != 0; }
    }

    public delegate void ActorDetectorEventHandler(ActorDetector detector, Actor actor);

    private int actorsOnDetector;

    private void OnTriggerEnter(Collider other)
    {
      var actor = other.GetComponent<Actor>();
      if(actor != null)
      {
        actorsOnDetector++;
        if (OnActorEntered != null)
          OnActorEntered(this, actor);
      }
    }

    private void OnTriggerExit(Collider other)
    {
      var actor = other.GetComponent<Actor>();
      if(actor != null)
      {
        // The count is kept at zero or above, so an exit with no matching enter cannot leave
        // IsOccupied true.
        if (actorsOnDetector > 0)
          actorsOnDetector--;
        
        if (OnActorLeft != null)
          OnActorLeft(this, actor);
      }
    }

    protected virtual void OnDrawGizmos()
    {
      Gizmos.color = GizmoColor;
      // The box uses the object's local scale as its size, not the collider's bounds.
      Gizmos.DrawCube(transform.position, transform.localScale);
    }
  }
}
