/*
 * Editor helper that checks whether two waypoint positions lie within the neighbourhood radius. It
 * draws spheres at every path's first and last waypoints. A start is green if some path links into
 * it, and an end is green if the path has links out; otherwise they are yellow.
 */
using UnityEngine;
namespace CyneRen.Gameplay.Traffic
{
	public class PathLinker: MonoBehaviour
	{
		[Range (0.1f, 1)]
		public float WaypointNeighbourhoodRadius = 0.5f;

		public bool WaypointsAreNeighbour (Vector3 wp1Position, Vector3 wp2Position)
		{
			// The test is inclusive, so with a radius of 0.5, points exactly 0.5 apart count as
			// neighbours.
			return (wp2Position - wp1Position).magnitude <= WaypointNeighbourhoodRadius;
		}

		private void OnDrawGizmos ()
		{
			NavigationPath[] paths = FindObjectsOfType<NavigationPath> ();
			foreach (var fromPath in paths) {
				Gizmos.color = Color.yellow;
				foreach (var toPath in paths) {
					if (toPath.Links.Contains (fromPath)) {
						Gizmos.color = Color.green;
					}
				}
				Gizmos.DrawWireSphere (fromPath.Waypoints [0].position, WaypointNeighbourhoodRadius);
				Gizmos.color = fromPath.Links.Count > 0 ? Color.green : Color.yellow;
				Gizmos.DrawWireSphere (fromPath.Waypoints [fromPath.Waypoints.Length - 1].position, WaypointNeighbourhoodRadius);
			}
		}
	}
}
