// Stand-in for Simple Waypoint System (SWS): the walking shared by splineMove and navMove. Each frame
// the transform moves speed * Time.deltaTime along straight segments toward the current target waypoint.
using System;
using UnityEngine;

namespace SWS
{
    public abstract class WaypointMover : MonoBehaviour
    {
        public float speed;
        public event Action OnMoveComplete;

        protected Vector3[] points;
        protected int target = -1; // index of the waypoint being walked to; -1 when not moving
        private bool paused;

        public void ChangeSpeed(float value) { speed = value; }
        public void Pause() { paused = true; }
        public void Resume() { paused = false; }

        // The waypoint after the one just reached, or -1 when the walk ends there.
        protected abstract int Next(int reached);

        protected void Move()
        {
            if (paused || points == null || target < 0 || speed <= 0f) return;
            Vector3 pos = transform.position;
            float left = speed * Time.deltaTime;
            for (int guard = 0; guard < 1000; guard++) // guard: a loop over coincident waypoints
            {
                Vector3 to = points[target];
                float d = (to - pos).magnitude;
                if (d > left)
                {
                    transform.position = pos + (to - pos) * (left / d);
                    return;
                }
                pos = to;
                left -= d;
                int next = Next(target);
                if (next < 0)
                {
                    target = -1;
                    transform.position = pos;
                    if (OnMoveComplete != null) OnMoveComplete(); // handlers may call SetPath
                    return;
                }
                target = next;
            }
            transform.position = pos;
        }
    }
}
