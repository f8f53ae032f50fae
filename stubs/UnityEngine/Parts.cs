// Stands in for the Unity engine: the plain parts (Camera, sound as a device that prints what
// plays, renderers, mesh filter, Gizmos, the audio mixer snapshot, the navigation agent).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first active, enabled camera whose object is tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.ActiveObjectsInScenes())
                {
                    if (go.tag != "MainCamera") continue;
                    foreach (Component c in go.components)
                        if (c is Camera cam && cam.enabledValue) return cam;
                }
                return null;
            }
        }
    }

    public class AudioListener : Behaviour { }

    /// <summary>
    /// Play prints "&lt;object name&gt; plays &lt;clip name or nothing&gt;"; so does becoming enabled
    /// (enabled false→true, or its object activated) when playOnAwake is set. Awaking does not play.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] internal bool isPlayingValue;

        public bool isPlaying { get { return isPlayingValue; } }

        public void Play()
        {
            isPlayingValue = true;
            Console.WriteLine(gameObject.name + " plays " + (clip != null ? clip.name : "nothing"));
        }

        public void Stop() { isPlayingValue = false; }

        internal override void OnBecameEnabled()
        {
            if (playOnAwake) Play();
        }

        internal override void OnBecameDisabled() { isPlayingValue = false; }
    }

    public class Renderer : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }
    }

    public class TrailRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    /// <summary>Draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>Prints "Audio mixer snapshot &lt;name&gt; now holds".</summary>
        public void TransitionTo(float timeToReach)
        {
            Console.WriteLine("Audio mixer snapshot " + name + " now holds");
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Plain data; it moves nothing.</summary>
    public class NavMeshAgent : Behaviour
    {
        public int areaMask = -1;
        public float speed = 3.5f;
        public bool isOnOffMeshLink { get { return false; } }
    }

    public static class NavMesh
    {
        /// <summary>The built-in areas plus IllegalCrossing; -1 for an unknown name.</summary>
        public static int GetAreaFromName(string areaName)
        {
            switch (areaName)
            {
                case "Walkable": return 0;
                case "Not Walkable": return 1;
                case "Jump": return 2;
                case "IllegalCrossing": return 3;
                default: return -1;
            }
        }
    }
}
