/*
 * A trigger volume that destroys any GameObject carrying an Actor when it enters. Awake puts the
 * required BoxCollider into trigger mode so that OnTriggerEnter fires. The red gizmo marks the
 * volume in the editor.
 */
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    [RequireComponent(typeof(BoxCollider))]
    public class ActorDestroyer : MonoBehaviour
    {
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(gameObject.transform.position, 0.5f);
        }

        private void Awake()
        {
            BoxCollider collider = gameObject.GetComponent<BoxCollider>();
            collider.isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            Actor actor = other.gameObject.GetComponent<Actor>();
            if(actor != null)
            {
                Destroy(actor.gameObject);
            }
        }
    }
}
