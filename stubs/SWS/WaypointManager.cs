// Stand-in for Simple Waypoint System (SWS): WaypointManager's path length helper.
using UnityEngine;

namespace SWS
{
    public static class WaypointManager
    {
        public static float GetPathLength(Vector3[] waypoints)
        {
            float length = 0f;
            for (int i = 1; i < waypoints.Length; i++) length += (waypoints[i] - waypoints[i - 1]).magnitude;
            return length;
        }
    }
}
