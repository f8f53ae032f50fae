// Stands in for the Unity engine: the frame loop and life cycle (Engine is the stand-in's own
// host-facing class, not Unity's), messages found by reflection, coroutines, Time, Random, Debug,
// Application and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own host API (not part of Unity): runs frames, builds prefabs, delivers
    /// clicks and resets everything between tests.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// A fixed 0.02 seconds per Step whatever the wall-clock time, unlike Unity, where
        /// deltaTime is measured between real frames.
        /// </summary>
        private static float deltaTime = 0.02f;
        private static int nextInstanceId;
        private static int prefabDepth;
        private static bool inStep;
        internal static double time;
        internal static int frameCount;
        internal static SceneData buildingScene;
        internal static readonly List<Action> pendingSceneOperations = new List<Action>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        /// <summary>The fixed step of a frame; Time.deltaTime returns it.</summary>
        public static float DeltaTime
        {
            get { return deltaTime; }
            set { deltaTime = value; }
        }

        /// <summary>A hook for stand-ins that tick every frame (tweens); runs after the coroutines.</summary>
        public static event Action AfterUpdate;

        /// <summary>
        /// One frame: pending async scene loads/unloads, Start, trigger enter/exit, Update, coroutines,
        /// AfterUpdate, the destroys queued this frame, then Time.time and Time.frameCount advance.
        /// </summary>
        public static void Step()
        {
            inStep = true;
            if (pendingSceneOperations.Count > 0)
            {
                Action[] ops = pendingSceneOperations.ToArray();
                pendingSceneOperations.Clear();
                foreach (Action op in ops) op();
            }

            CollectBehaviours(behaviours);
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started || !b.awoken || b.destroyed || !b.enabledValue || !b.owner.activeInHierarchy) continue;
                b.started = true;
                object result = Messages.Send(b, Messages.For(b).Start, null);
                if (result is IEnumerator routine && b.owner.activeInHierarchy) StartCoroutine(b, routine);
            }

            TriggerWorld.Step();

            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started || b.destroyed || !b.enabledValue || !b.owner.activeInHierarchy) continue;
                Messages.Send(b, Messages.For(b).Update, null);
            }

            RunCoroutines();

            AfterUpdate?.Invoke();

            ProcessDestroys();

            time += deltaTime;
            frameCount++;
            inStep = false;
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs ceil(seconds / DeltaTime) frames.</summary>
        public static void Wait(float seconds)
        {
            Run((int)Math.Ceiling(seconds / (double)deltaTime - 1e-4));
        }

        /// <summary>Every GameObject made inside build is a prefab: in no scene, it never runs.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            prefabDepth++;
            try { return build(); }
            finally { prefabDepth--; }
        }

        /// <summary>
        /// Invokes the onClick of an interactable, enabled Button on an object active in hierarchy;
        /// else calls OnMouseDown on the object's components.
        /// </summary>
        public static void Click(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                UI.Button button = go.GetComponent<UI.Button>();
                if (button != null && button.enabled && button.interactable)
                {
                    button.onClick.Invoke();
                    return;
                }
            }
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    Messages.Send(mb, Messages.For(mb).OnMouseDown, null);
        }

        /// <summary>
        /// Destroys every object of every loaded scene at once, unloads all scenes, clears the scene
        /// registry, time, instance ids, PlayerPrefs' cache, the Resources cache and AfterUpdate.
        /// </summary>
        public static void Reset()
        {
            TriggerWorld.Clear();
            coroutines.Clear();
            pendingSceneOperations.Clear();
            foreach (SceneData s in SceneManager.loadedScenes.ToArray())
                foreach (GameObject root in s.roots.ToArray())
                    DestroyGameObjectNow(root);
            for (int i = 0; i < destroyQueue.Count; i++) DestroyNow(destroyQueue[i]);
            destroyQueue.Clear();
            coroutines.Clear();
            SceneManager.Clear();
            buildingScene = null;
            prefabDepth = 0;
            inStep = false;
            time = 0;
            frameCount = 0;
            PlayerPrefs.DropCache();
            Resources.ClearCache();
            nextInstanceId = 0;
            AfterUpdate = null;
        }

        // ---- objects and life cycle ----

        internal static int NextInstanceId() { return ++nextInstanceId; }

        internal static SceneData SceneForNewObjects()
        {
            if (prefabDepth > 0) return null;
            return buildingScene ?? SceneManager.activeScene;
        }

        /// <summary>In a loaded scene that is not being built.</summary>
        internal static bool IsLive(GameObject go)
        {
            SceneData s = go.sceneData;
            return s != null && s.loaded && !s.building;
        }

        internal static void AwakeComponent(Component c)
        {
            c.awoken = true;
            if (c is MonoBehaviour mb)
            {
                Messages.Send(mb, Messages.For(mb).Awake, null);
                if (mb.enabledValue && !mb.destroyed) Messages.Send(mb, Messages.For(mb).OnEnable, null);
            }
        }

        /// <summary>Awakes the components not yet awoken, depth first, parents before children.</summary>
        internal static void AwakenTree(GameObject go)
        {
            if (go.destroyed || !go.activeSelfField) return;
            for (int i = 0; i < go.components.Count; i++)
            {
                Component c = go.components[i];
                if (!c.awoken && !c.destroyed && go.activeInHierarchy) AwakeComponent(c);
            }
            foreach (Transform child in go.tr.children.ToArray())
                if (child.owner.activeSelfField && go.activeInHierarchy) AwakenTree(child.owner);
        }

        internal static void AwakenScene(SceneData s)
        {
            foreach (GameObject root in s.roots.ToArray())
                if (root.activeSelfField) AwakenTree(root);
        }

        internal static void ActiveInHierarchyChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                if (!IsLive(go)) return;
                // Components awoken before get OnEnable here; those awoken now get it after Awake.
                NotifyEnabled(go, true);
                AwakenTree(go);
            }
            else
            {
                StopCoroutines(go);
                if (IsLive(go)) NotifyEnabled(go, false);
            }
        }

        private static void NotifyEnabled(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.enabledValue && !b.destroyed)
                {
                    if (on) b.OnBecameEnabled(); else b.OnBecameDisabled();
                }
            foreach (Transform child in go.tr.children.ToArray())
                if (child.owner.activeSelfField) NotifyEnabled(child.owner, on);
        }

        internal static void SetSceneTree(GameObject go, SceneData scene)
        {
            go.sceneData = scene;
            foreach (Transform child in go.tr.children) SetSceneTree(child.owner, scene);
        }

        internal static void Reparent(Transform t, Transform p)
        {
            if (ReferenceEquals(t.parentTransform, p)) return;
            GameObject go = t.owner;
            bool wasActive = go.activeInHierarchy;
            bool wasLive = IsLive(go);
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            else if (go.sceneData != null) go.sceneData.roots.Remove(go);
            t.parentTransform = p;
            SceneData scene = p != null ? p.owner.sceneData : go.sceneData;
            if (p != null) p.children.Add(t);
            else if (scene != null) scene.roots.Add(go);
            SetSceneTree(go, scene);
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive) ActiveInHierarchyChanged(go, nowActive);
            else if (nowActive && !wasLive && IsLive(go)) AwakenTree(go);
        }

        /// <summary>Active objects of the loaded scenes, depth first, scenes in load order.</summary>
        internal static List<GameObject> ActiveObjectsInScenes()
        {
            var list = new List<GameObject>();
            foreach (SceneData s in SceneManager.loadedScenes)
                foreach (GameObject root in s.roots)
                    CollectActive(root, list);
            return list;
        }

        private static void CollectActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelfField || go.destroyed) return;
            list.Add(go);
            foreach (Transform child in go.tr.children) CollectActive(child.owner, list);
        }

        private static void CollectBehaviours(List<MonoBehaviour> list)
        {
            list.Clear();
            foreach (SceneData s in SceneManager.loadedScenes)
                foreach (GameObject root in s.roots)
                    CollectBehaviours(root, list);
        }

        private static void CollectBehaviours(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.activeSelfField || go.destroyed) return;
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform child in go.tr.children) CollectBehaviours(child.owner, list);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.Alive(obj) || obj.destroyQueued) return;
            obj.destroyQueued = true;
            destroyQueue.Add(obj);
        }

        private static void ProcessDestroys()
        {
            for (int i = 0; i < destroyQueue.Count; i++) DestroyNow(destroyQueue[i]);
            destroyQueue.Clear();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) DestroyGameObjectNow(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c) DestroyComponentNow(c);
            else obj.destroyed = true;
        }

        internal static void DestroyGameObjectNow(GameObject go)
        {
            if (go.destroyed || go.destroying) return;
            SetDestroying(go);
            StopCoroutines(go);
            TriggerWorld.RemoveContacts(c => IsInTree(c.owner, go));
            CallOnDestroy(go);
            Transform t = go.tr;
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            else if (go.sceneData != null) go.sceneData.roots.Remove(go);
            MarkDestroyed(go);
        }

        private static void SetDestroying(GameObject go)
        {
            go.destroying = true;
            foreach (Transform child in go.tr.children) SetDestroying(child.owner);
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    Messages.Send(mb, Messages.For(mb).OnDestroy, null);
            foreach (Transform child in go.tr.children.ToArray()) CallOnDestroy(child.owner);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is AudioSource a) a.isPlayingValue = false;
            }
            foreach (Transform child in go.tr.children) MarkDestroyed(child.owner);
        }

        private static void DestroyComponentNow(Component c)
        {
            if (c is Collider col) TriggerWorld.RemoveContacts(x => ReferenceEquals(x, col));
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.awoken) Messages.Send(mb, Messages.For(mb).OnDestroy, null);
            }
            if (c is AudioSource a) a.isPlayingValue = false;
            c.owner.components.Remove(c);
            c.destroyed = true;
        }

        internal static bool IsInTree(GameObject go, GameObject root)
        {
            for (Transform t = go.tr; t != null; t = t.parentTransform)
                if (ReferenceEquals(t.owner, root)) return true;
            return false;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        private static void StopCoroutines(GameObject root)
        {
            foreach (Coroutine c in coroutines)
                if (!c.done && IsInTree(c.owner.owner, root)) c.done = true;
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            object y = c.routine.Current;
            c.wait = y;
            // A yield made between frames counts as made in the frame before, so it resumes in the next Step.
            c.waitFrame = inStep ? frameCount : frameCount - 1;
            if (y is WaitForSeconds w) c.resumeAt = time + w.seconds;
            else if (y is IEnumerator nested) c.wait = StartCoroutine(c.owner, nested);
        }

        private static bool Ready(Coroutine c)
        {
            if (c.wait is Coroutine other) return other.done;
            if (frameCount <= c.waitFrame) return false;
            if (c.wait is WaitForSeconds) return time >= c.resumeAt - 1e-4;
            if (c.wait is AsyncOperation op) return op.isDone;
            return true;
        }

        private static void RunCoroutines()
        {
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.owner.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (Ready(c)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    /// <summary>Messages found by name on the concrete type (private ones too), the most derived declaration only.</summary>
    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        /// <summary>
        /// Only these nine names are looked up, so a component's FixedUpdate, LateUpdate or
        /// OnTriggerStay is never called, unlike Unity, which sends those messages too.
        /// </summary>
        internal MethodInfo Awake, OnEnable, OnDisable, Start, Update, OnDestroy, OnTriggerEnter, OnTriggerExit, OnMouseDown;

        internal static Messages For(MonoBehaviour mb)
        {
            return mb.messages ?? (mb.messages = For(mb.GetType()));
        }

        private static Messages For(Type type)
        {
            if (cache.TryGetValue(type, out Messages m)) return m;
            m = new Messages
            {
                Awake = Find(type, "Awake", null),
                OnEnable = Find(type, "OnEnable", null),
                OnDisable = Find(type, "OnDisable", null),
                Start = Find(type, "Start", null),
                Update = Find(type, "Update", null),
                OnDestroy = Find(type, "OnDestroy", null),
                OnTriggerEnter = Find(type, "OnTriggerEnter", typeof(Collider)),
                OnTriggerExit = Find(type, "OnTriggerExit", typeof(Collider)),
                OnMouseDown = Find(type, "OnMouseDown", null),
            };
            cache[type] = m;
            return m;
        }

        private static MethodInfo Find(Type type, string name, Type parameter)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(flags))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    if (parameter == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == parameter) return mi;
                }
            }
            return null;
        }

        /// <summary>Calls the message if there is one; an exception is logged as Unity does.</summary>
        internal static object Send(MonoBehaviour target, MethodInfo method, object[] args)
        {
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal int waitFrame;
        internal double resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    /// <summary>Waits game time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// This jumps from 0 to 1 on completion, unlike Unity, whose progress climbs through the
        /// values in between while the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        internal void Complete() { isDone = true; }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.DeltaTime; } }
        public static float time { get { return (float)Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    /// <summary>System.Random inside: deterministic after InitState.</summary>
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>min included, max excluded (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        /// <summary>
        /// The result never reaches max because NextDouble stays below 1, unlike Unity's float
        /// Range, which can return both min and max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        /// <summary>
        /// The value lies in [0, 1), unlike Unity's Random.value, which can also return 1.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
    }

    /// <summary>Prints to standard output; errors prefixed "Error: ".</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// This is internal here, so game code cannot call it, unlike Unity, where
        /// Debug.LogException is public.
        /// </summary>
        internal static void LogException(Exception exception) { Console.WriteLine("Error: " + exception); }
    }

    public static class Application
    {
        /// <summary>CYNEREN_DATA_PATH when set, else LocalApplicationData/CyneRen; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("CYNEREN_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyneRen");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }

        internal IEnumerable<Type> Types()
        {
            if (m_Type0 != null) yield return m_Type0;
            if (m_Type1 != null) yield return m_Type1;
            if (m_Type2 != null) yield return m_Type2;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        /// <summary>
        /// Both constructors drop their arguments, unlike Unity, which keeps the menu name and
        /// order on the attribute.
        /// </summary>
        public AddComponentMenu(string menuName) { }
        public AddComponentMenu(string menuName, int order) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { oldName_ = oldName; }
        private readonly string oldName_;
        public string oldName { get { return oldName_; } }
    }
}
