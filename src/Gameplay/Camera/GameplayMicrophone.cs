/*
 * Moves this AudioListener's object to the assigned RtsCamera's look-at point every frame, and
 * leaves it in place while no camera is assigned.
 */
using UnityEngine;

namespace CyneRen.Gameplay.Camera
{
    [RequireComponent(typeof(AudioListener))]
    public class GameplayMicrophone : MonoBehaviour
    {
        public RtsCamera Camera;

		private void Update()
        {
            if (Camera != null)
            {
                gameObject.transform.position = Camera.LookAt;
            }
		}
	}
}
