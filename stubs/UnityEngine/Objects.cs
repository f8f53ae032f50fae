// Stands in for the Unity engine: its object model (Object, GameObject, Component, Transform,
// RectTransform, Behaviour, MonoBehaviour, ScriptableObject, TextAsset and the art placeholders).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal int instanceId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool destroyQueued;
        [NonSerialized] internal string objectName;

        public Object()
        {
            instanceId = Engine.NextInstanceId();
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a), bNull = !Alive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        public override bool Equals(object other)
        {
            if (other == null) return !Alive(this);
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode() { return instanceId; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, position, rotation);
        }

        /// <summary>Carried out at the end of the frame (see Engine.Step).</summary>
        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Objects active in hierarchy in loaded scenes (never prefabs), in hierarchy order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in Engine.ActiveObjectsInScenes())
            {
                if (go is T) result.Add(go as T);
                foreach (Component c in go.components)
                    if (c is T t) result.Add(t);
            }
            return result.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal SceneManagement.SceneData sceneData;
        [NonSerialized] internal bool activeSelfField = true;
        [NonSerialized] internal bool destroying;
        private string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Init(name, rect ? typeof(RectTransform) : typeof(Transform));
            sceneData = Engine.SceneForNewObjects();
            if (sceneData != null) sceneData.roots.Add(this);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        // A bare object in no scene with only its transform (used by Instantiate).
        internal GameObject(string name, Type transformType, bool bare)
        {
            Init(name, transformType);
        }

        private void Init(string name, Type transformType)
        {
            objectName = name;
            tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.owner = this;
            components.Add(tr);
        }

        public Transform transform { get { return tr; } }

        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return tagValue; }
            // Any string is accepted as a tag here, including one never defined in the project;
            // Unity throws a UnityException when a tag that is not defined is assigned.
            set { tagValue = value; }
        }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentTransform)
                    if (!t.owner.activeSelfField) return false;
                return true;
            }
        }

        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(sceneData); } }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) Engine.ActiveInHierarchyChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the [RequireComponent] types first; awakes the new component at once when live.</summary>
        public Component AddComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add a component of type '" + type.Name + "'");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in req.Types())
                {
                    if (GetComponent(needed) != null) continue;
                    if (needed.IsAbstract || needed.IsInterface)
                    {
                        Debug.LogError("Adding component failed. Add required component of type '" + needed.Name + "' to the game object '" + name + "' first.");
                        return null;
                    }
                    if (AddComponent(needed) == null) return null;
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (Engine.IsLive(this) && activeInHierarchy) Engine.AwakeComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>The object itself included; inactive objects skipped unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) CollectInChildren(this, list, includeInactive);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, List<T> list, bool includeInactive)
        {
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.tr.children)
                if (includeInactive || child.owner.activeSelfField) CollectInChildren(child.owner, list, includeInactive);
        }

        /// <summary>The first active object of that name in the loaded scenes.</summary>
        public static GameObject Find(string name)
        {
            // Only the object's own name is compared, so a path such as "Parent/Child" finds
            // nothing here, unlike Unity, whose GameObject.Find also accepts a path through the
            // hierarchy separated by '/'.
            foreach (GameObject go in Engine.ActiveObjectsInScenes())
                if (go.name == name) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.tr; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        internal override string GetName() { return owner != null ? owner.name : objectName; }
        internal override void SetName(string value) { if (owner != null) owner.name = value; else objectName = value; }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

        // Engine hook: the component became active and enabled (enabled false→true, or its object activated).
        internal virtual void OnBecameEnabled() { }
        internal virtual void OnBecameDisabled() { }
    }

    /// <summary>Position follows the parents (scale included, rotation ignored); rotations are plain data.</summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Vector3 localScaleValue = Vector3.one;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localEulerValue;

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }


        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range surfaces here as the List's ArgumentOutOfRangeException, unlike
        /// Unity, which throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Engine.Reparent(this, p);
            if (worldPositionStays) position = world;
        }

        public Vector3 TransformPoint(Vector3 local) { return position + Vector3.Scale(local, lossyScale); }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale, d = world - position;
            return new Vector3(s.x != 0f ? d.x / s.x : 0f, s.y != 0f ? d.y / s.y : 0f, s.z != 0f ? d.z / s.z : 0f);
        }

        /// <summary>Accumulates euler angles only.</summary>
        public void Rotate(Vector3 axis, float angle) { localEulerValue += axis * angle; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionValue.x, localPositionValue.y); }
            set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (owner != null && Engine.IsLive(owner) && owner.activeInHierarchy)
                {
                    if (value) OnBecameEnabled(); else OnBecameDisabled();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
        [NonSerialized] internal Messages messages;

        internal override void OnBecameEnabled() { if (awoken) Messages.Send(this, Messages.For(this).OnEnable, null); }
        internal override void OnBecameDisabled() { if (awoken) Messages.Send(this, Messages.For(this).OnDisable, null); }

        /// <summary>Runs the routine at once up to its first yield, then once a frame as it waits.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Engine.StopCoroutine(routine);
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.objectName = "";
            return so;
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    /// <summary>Blank art placeholder.</summary>
    public class Sprite : Object { }

    /// <summary>Blank art placeholder.</summary>
    public class Texture2D : Object { }

    /// <summary>Blank art placeholder.</summary>
    public class Mesh : Object { }

    /// <summary>Blank art placeholder.</summary>
    public class AudioClip : Object { }
}
