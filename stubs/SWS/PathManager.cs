// Stand-in for Simple Waypoint System (SWS): PathManager, a path whose waypoints are its child transforms in order.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Color color2;

        public Transform[] GetWaypoints()
        {
            var waypoints = new Transform[transform.childCount];
            for (int i = 0; i < waypoints.Length; i++) waypoints[i] = transform.GetChild(i);
            return waypoints;
        }

        public Vector3[] GetPathPoints(bool local = false)
        {
            var waypoints = GetWaypoints();
            var points = new Vector3[waypoints.Length];
            for (int i = 0; i < points.Length; i++) points[i] = local ? waypoints[i].localPosition : waypoints[i].position;
            return points;
        }
    }
}
