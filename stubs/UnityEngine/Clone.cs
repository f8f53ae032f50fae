// Stands in for the Unity engine: Object.Instantiate's copying of a hierarchy and its serialized
// fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component comp) source = comp.owner;
            if ((object)source == null)
            {
                Object copy = (Object)CreateObject(original.GetType());
                CopyFields(original, copy, map);
                copy.objectName = original.name + "(Clone)";
                return copy;
            }

            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, map, pairs);
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            root.objectName = source.name + "(Clone)";

            SceneData scene = parent != null ? parent.owner.sceneData : Engine.SceneForNewObjects();
            root.tr.parentTransform = parent;
            if (parent != null) parent.children.Add(root.tr);
            else if (scene != null) scene.roots.Add(root);
            Engine.SetSceneTree(root, scene);
            if (placed)
            {
                root.tr.position = position;
                root.tr.localRotationValue = rotation;
            }
            if (Engine.IsLive(root) && root.activeInHierarchy) Engine.AwakenTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        // Fresh objects and components (their field initializers run), not yet in any scene.
        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.objectName, source.tr.GetType(), true);
            copy.tag = source.tag;
            copy.activeSelfField = source.activeSelfField;
            map[source] = copy;
            map[source.tr] = copy.tr;
            pairs.Add(new KeyValuePair<Component, Component>(source.tr, copy.tr));
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.owner = copy;
                copy.components.Add(d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in source.tr.children)
            {
                if (child.owner.destroyed) continue;
                GameObject childCopy = CloneTree(child.owner, map, pairs);
                childCopy.tr.parentTransform = copy.tr;
                copy.tr.children.Add(childCopy.tr);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object counterpart) ? counterpart : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            // This stub gives the copy a new, empty event, so listeners set up in the inspector
            // are lost. Unity's Instantiate copies an event's persistent listeners.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(t);
            if (t.IsArray)
            {
                var array = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (IsSerializableClass(t))
            {
                object copy = CreateObject(t);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        /// <summary>
        /// The fields Unity would serialize: for engine types every instance field that is not
        /// [NonSerialized]; for other code public and [SerializeField] fields of serializable types.
        /// Static, readonly, [NonSerialized] and delegate fields never.
        /// </summary>
        internal static FieldInfo[] FieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType))) continue;
                    list.Add(f);
                }
            }
            cached = list.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        internal static bool IsSerializableType(Type t)
        {
            // This stub accepts every struct, but Unity serializes a custom struct only when it
            // carries [Serializable]. So this stub copies such fields, while under Unity the clone
            // keeps the values its new instance set.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            // This stub accepts jagged arrays such as int[][], which Unity does not serialize.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            // This stub accepts lists of lists or lists of arrays, which Unity does not serialize
            // either.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        internal static object CreateObject(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }
}
