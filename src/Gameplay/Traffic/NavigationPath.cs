/*
 * Describes a route for navigators built on a PathManager's waypoints. On Awake, it measures the
 * path length and derives axis-snapped start and end directions from its first and last waypoint
 * pairs. It also expands its links into a list weighted by each target's ProbabilityWeight, used
 * for random choice. Links can also be filtered to lane-change or priority targets. The path
 * inherits occupancy and conflict tracking from NavigationLocale, and it runs in edit mode, so
 * Awake and gizmos also run in the editor.
 */
using System.Collections.Generic;
using SWS;
using CyneRen.GameState;
using UnityEngine;
namespace CyneRen.Gameplay.Traffic
{
	[RequireComponent (typeof(PathManager))]
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	public class NavigationPath: NavigationLocale
	{
		public PathManager PathManager{ get; private set; }
		public Transform[] Waypoints {
			get {
				return PathManager.GetWaypoints ();
			}
		}

		public float Length{ get; private set; }

		private void CalculateLength ()
		{
			Length = WaypointManager.GetPathLength (PathManager.GetPathPoints (false));
		}

		public Vector3 StartDirection {
			get {
				return startDirection;
			}
		}

		public Vector3 EndDirection {
			get {
				return endDirection;
			}
		}

		private void CalculateInitialDirection ()
		{
			Transform[] waypoints = PathManager.GetWaypoints ();
			startDirection = Vector3.zero;
			endDirection = Vector3.zero;
			// A path with fewer than two waypoints keeps zero start and end directions.
			if (waypoints.Length >= 2) {
				// Normalizing and then rounding each component snaps the direction to -1, 0 or 1
				// per axis. For a step of (3, 0, 4), the normalized (0.6, 0, 0.8) rounds to (1, 0,
				// 1).
				startDirection = waypoints [1].position - waypoints [0].position;
				startDirection.Normalize ();
				startDirection.x = Mathf.Round (startDirection.x);
				startDirection.y = Mathf.Round (startDirection.y);
				startDirection.z = Mathf.Round (startDirection.z);
                
				endDirection = waypoints [waypoints.Length - 1].position - waypoints [waypoints.Length - 2].position;
				endDirection.Normalize ();
				endDirection.x = Mathf.Round (endDirection.x);
				endDirection.y = Mathf.Round (endDirection.y);
				endDirection.z = Mathf.Round (endDirection.z);
			}
		}

		/// <summary>
		/// Built only in Awake, so links added later through AddPathLink are not part of it.
		/// </summary>
		public List<NavigationPath> WeightedLinks{ get; private set; }

		public void ClearLinks ()
		{
			Links.Clear ();
		}

		public void AddPathLink (NavigationPath targetPath)
		{
			Links.Add (targetPath);
		}

		private void InitWeightedLinks ()
		{
			WeightedLinks = new List<NavigationPath> ();
			foreach (NavigationPath link in Links) {
				// A link with weight 3 is added three times, and one with weight 0 not at all.
				// With weights 3 and 1, the first link is picked three times out of four.
				for (int i = link.ProbabilityWeight; i>0; i--) {
					WeightedLinks.Add (link);
				}
			}
		}

		public NavigationPath GetRandomLinkedPath ()
		{
			// Returns null when there are no weighted links, for example when every link has
			// weight 0.
			return WeightedLinks.Count > 0 ? WeightedLinks [Random.Range (0, WeightedLinks.Count)] : null;
		}

		public NavigationPath GetRandomLaneChangeLink ()
		{
			var laneChangeLinks = Links.FindAll (l => l.IsLaneChangePath);
			return laneChangeLinks.Count > 0 ? laneChangeLinks [Random.Range (0, laneChangeLinks.Count)] : null;
		}

		public NavigationPath GetPriorityPathLink ()
		{
			var priorityLinks = Links.FindAll (l => l.IsPriorityPath);
			return priorityLinks.Count > 0 ? priorityLinks [Random.Range (0, priorityLinks.Count)] : null;
		}

		[Range (0, 10)]
		public int ProbabilityWeight = 1;
		public bool IsTurningPath;
		public bool IsLaneChangePath;
		public bool IsParkingPath;
		public bool IsPriorityPath;
		public bool AutoLink=true;
		public SignalGroup ControllerSignalGroup;
		private Vector3 startDirection;
		private Vector3 endDirection;
		public List<NavigationPath> Links;
		public float SpeedMultiplier = 1f;

		protected override void Awake ()
		{
			base.Awake ();
			PathManager = GetComponent<PathManager> ();
			CalculateLength ();
			CalculateInitialDirection ();
			if (Links == null) {
				Links = new List<NavigationPath> ();
			}
			InitWeightedLinks ();
		}

		protected virtual void OnDrawGizmos ()
		{
			// Priority paths are drawn in red, and all others in a translucent yellow.
			GetComponent<PathManager> ().color2 = IsPriorityPath ? Color.red : new Color (1, 0.92156863f, 0.015686275f, 0.5f);
		}
	}
}
