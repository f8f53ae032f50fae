/*
 * A trigger-collider locale whose occupiers are kept up to date by physics events. A navigator is
 * added when it enters the trigger and removed when it leaves.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyneRen.Gameplay.Traffic
{
	[RequireComponent (typeof(Collider))]
	public class NavigationZone: NavigationLocale
	{
		void OnTriggerEnter (Collider other)
		{
			Navigator navigator = other.GetComponent<Navigator> ();
			if (navigator != null) {
				// Unlike Enter, this adds the navigator without checking whether it is already
				// listed.
				Occupiers.Add (navigator);
			}
		}

		void OnTriggerExit (Collider other)
		{
			Navigator navigator = other.GetComponent<Navigator> ();
			if (navigator != null && Occupiers.Contains (navigator)) {
				Occupiers.Remove (navigator);
			}
		}

	}
}
