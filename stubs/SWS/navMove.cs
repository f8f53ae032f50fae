// Stand-in for Simple Waypoint System (SWS): navMove, walks a path from startPoint with a loop type.
using UnityEngine;

namespace SWS
{
    public class navMove : WaypointMover
    {
        public enum LoopType { none, loop, pingPong, random }

        public LoopType loopType;
        public int startPoint;
        public bool moveToPath;
        private int direction = 1;

        public void SetPath(PathManager path)
        {
            points = path.GetPathPoints();
            target = -1;
            direction = 1;
            if (points.Length == 0) return;
            int start = Mathf.Clamp(startPoint, 0, points.Length - 1);
            if (moveToPath)
            {
                target = start;
                return;
            }
            transform.position = points[start];
            target = Next(start);
        }

        protected override int Next(int reached)
        {
            int n = points.Length;
            if (n < 2) return -1;
            switch (loopType)
            {
                case LoopType.loop:
                    return (reached + 1) % n;
                case LoopType.pingPong:
                    if (reached + direction < 0 || reached + direction >= n) direction = -direction;
                    return reached + direction;
                case LoopType.random:
                    int pick = Random.Range(0, n - 1);
                    return pick >= reached ? pick + 1 : pick;
                default:
                    return reached + 1 < n ? reached + 1 : -1;
            }
        }

        /// <summary>
        /// This stub moves the transform straight between waypoints. The SWS navMove steers a
        /// NavMeshAgent along the waypoints instead.
        /// </summary>
        private void Update() { Move(); }
    }
}
