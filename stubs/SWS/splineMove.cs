// Stand-in for Simple Waypoint System (SWS): splineMove, walks a path once from its first waypoint to its last.
using UnityEngine;

namespace SWS
{
    public class splineMove : WaypointMover
    {
        public void SetPath(PathManager path)
        {
            points = path.GetPathPoints();
            target = -1;
            if (points.Length == 0) return;
            transform.position = points[0];
            target = Next(0);
        }

        protected override int Next(int reached) { return reached + 1 < points.Length ? reached + 1 : -1; }

        private void Update() { Move(); }
    }
}
