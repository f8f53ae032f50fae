/*
 * Base for places that traffic navigators can occupy. It keeps a list of current occupiers and a
 * list of conflicting locales, so a caller can ask which conflicting locales are occupied right
 * now. Occupiers is created in Awake, so Enter, Leave and IsOccupied depend on Awake having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace CyneRen.Gameplay.Traffic
{
	public abstract class NavigationLocale: MonoBehaviour
	{
		public List<Navigator> Occupiers{ get; private set; }

		public void Enter (Navigator navigator)
		{
			// Null and already-present navigators are ignored, so through Enter each navigator is
			// listed at most once.
			if (navigator != null && !Occupiers.Contains (navigator)) {
				Occupiers.Add (navigator);
			}
		}

		public void Leave (Navigator navigator)
		{
			if (navigator != null) {
				Occupiers.Remove (navigator);
			}
		}

		public bool IsOccupied{ 
			get { 
				return Occupiers.Count > 0;
			}
		}

		public void ClearConflicts ()
		{
			ConflictingLocales.Clear ();
		}

		public void AddConflict (NavigationLocale locale)
		{
			if (locale != null) {
				ConflictingLocales.Add (locale);
			}
		}

		public List<NavigationLocale> GetOccupiedConflictingLocales ()
		{
			return ConflictingLocales.FindAll (locale => locale.IsOccupied);
		}

		public bool NoConflicts;
		public List<NavigationLocale> ConflictingLocales;

		protected virtual void Awake ()
		{
			Occupiers = new List<Navigator> ();
			// Conflicts assigned in the inspector are kept. An empty list is created only when
			// none was serialized.
			if (ConflictingLocales == null) {
				ConflictingLocales = new List<NavigationLocale> ();
			}
		}
	}
}
