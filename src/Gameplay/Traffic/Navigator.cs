/*
 * Base for moving traffic agents. It holds the current and next path, leaves path switching to
 * subclasses, and removes itself from its path's occupiers when destroyed. Awake runs the
 * AttachToSWS hook before InitNavigation, which then clears both paths.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;
namespace CyneRen.Gameplay.Traffic
{
	[RequireComponent (typeof(Rigidbody))]
	public abstract class Navigator: View
	{
		public NavigationPath CurrentPath{ get; protected set; }

		public NavigationPath NextPath {
			get {
				return nextPath;
			}
			set {
				// Only links of the current path are accepted, and any other value is dropped
				// silently. CurrentPath must be set, because it is dereferenced here.
				if (CurrentPath.Links.Contains (value)) {
					nextPath = value;
				}
			}
		}

		protected virtual void AttachToSWS ()
		{
		}

		protected virtual void InitNavigation ()
		{
			CurrentPath = null;
			nextPath = null;
		}

		public abstract void SwitchPath (NavigationPath path);

		protected void LeaveCurrentPath ()
		{
			if (CurrentPath != null) {
				CurrentPath.Leave (this);
			}
		}

		public event Action<Navigator> OnStoppedForRed;

		/// <summary>
		/// A C# event can only be raised inside its declaring class, so subclasses raise
		/// OnStoppedForRed through this method.
		/// </summary>
		protected void InvokeOnStoppedForRed ()
		{
			if (OnStoppedForRed != null) {
				OnStoppedForRed (this);
			}
		}

		protected override void Awake ()
		{
			base.Awake ();
			AttachToSWS ();
			InitNavigation ();
			paused = false;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			LeaveCurrentPath ();
		}

		public virtual bool Paused {
			get {
				return paused;
			}
			set {
				paused = value;
			}
		}

		public float Speed = 1f;
		public float SpeedMultiplier = 1f;
		public bool IgnoreRed=false;
		protected NavigationPath nextPath;
		protected bool paused=false;

	}
}
