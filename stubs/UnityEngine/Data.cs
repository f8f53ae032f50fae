// Stands in for the Unity engine: Resources (JSON assets under <program folder>/Resources),
// PlayerPrefs (a JSON file under Application.persistentDataPath) and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// One JSON file an asset (folder/name.json), named after the file. A ScriptableObject's fields
    /// are filled by name; a field holding another asset holds its path relative to Resources; art
    /// (Sprite, AudioClip, Mesh, Texture2D) is a blank placeholder named after its path. Cached by path.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (type == typeof(TextAsset))
            {
                // Each call reads the file again and makes a new TextAsset that is never cached,
                // unlike Unity, where loading the same path again returns the same asset object.
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
                return null;
            }
            if (cache.TryGetValue(path, out Object cached)) return type.IsInstanceOfType(cached) ? cached : null;
            // Any type other than ScriptableObject and TextAsset gets a new blank instance named
            // after the path whether or not a file exists there, so loading art never gives null
            // here, unlike Unity, which returns null when no asset is found at the path.
            if (!typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type == typeof(Object)) return null;
                var art = (Object)Activator.CreateInstance(type, true);
                art.name = path;
                cache[path] = art;
                return art;
            }
            string jsonFile = Path.Combine(Root, path + ".json");
            if (!File.Exists(jsonFile) || type.IsAbstract) return null;
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            JsonNode node = JsonNode.Parse(File.ReadAllText(jsonFile));
            if (node is JsonObject obj) Json.Fill(asset, obj);
            return asset;
        }

        /// <summary>Every asset of the folder and its subfolders, in file name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new List<T>();
            string dir = Path.Combine(Root, (path ?? "").Trim('/'));
            if (!Directory.Exists(dir)) return result.ToArray();
            string[] files = Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                rel = rel.Substring(0, rel.Length - ".json".Length);
                if (Load(rel, typeof(T)) is T asset) result.Add(asset);
            }
            return result.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This completes before it is returned and frees nothing, not even this stub's cache
            // of loaded assets, unlike Unity, which unloads unreferenced assets and finishes the
            // operation later.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ClearCache() { cache.Clear(); }
    }

    /// <summary>Kept in playerprefs.json under Application.persistentDataPath: read lazily, written on Save.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";
        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                string file = Path.Combine(Application.persistentDataPath, FileName);
                if (!File.Exists(file)) return values;
                JsonObject root = JsonNode.Parse(File.ReadAllText(file)) as JsonObject;
                if (root == null) return values;
                if (root["int"] is JsonObject ints) foreach (var kv in ints) values[kv.Key] = kv.Value.GetValue<int>();
                if (root["float"] is JsonObject floats) foreach (var kv in floats) values[kv.Key] = kv.Value.GetValue<float>();
                if (root["string"] is JsonObject strings) foreach (var kv in strings) values[kv.Key] = kv.Value.GetValue<string>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        /// <summary>
        /// Nothing reaches disk until Save is called; Unity also writes PlayerPrefs to disk when
        /// the application quits, which this stub never does.
        /// </summary>
        public static void Save()
        {
            var ints = new JsonObject();
            var floats = new JsonObject();
            var strings = new JsonObject();
            foreach (var kv in Values)
            {
                if (kv.Value is int i) ints[kv.Key] = i;
                else if (kv.Value is float f) floats[kv.Key] = f;
                else strings[kv.Key] = (string)kv.Value;
            }
            var root = new JsonObject { ["int"] = ints, ["float"] = floats, ["string"] = strings };
            File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), root.ToJsonString(Json.Options));
        }

        internal static void DropCache() { values = null; }
    }

    /// <summary>Fields of [Serializable] classes (public and [SerializeField]); enums as numbers.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var options = new JsonSerializerOptions(Json.Options) { WriteIndented = prettyPrint };
            return Json.ToNode(obj, obj.GetType()).ToJsonString(options);
        }

        /// <summary>Throws on bad JSON.</summary>
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            JsonObject obj = JsonNode.Parse(json) as JsonObject;
            if (obj == null) throw new ArgumentException("JSON must represent an object type.");
            object target = Cloner.CreateObject(type);
            Json.Fill(target, obj);
            return target;
        }
    }

    internal static class Json
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static void Fill(object target, JsonObject obj)
        {
            foreach (FieldInfo f in Cloner.FieldsOf(target.GetType()))
                if (obj.TryGetPropertyValue(f.Name, out JsonNode node))
                    f.SetValue(target, FromNode(node, f.FieldType));
        }

        internal static object FromNode(JsonNode node, Type t)
        {
            if (node == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            if (t == typeof(bool)) return node.GetValue<bool>();
            if (t.IsEnum)
            {
                return node.GetValueKind() == JsonValueKind.String
                    ? Enum.Parse(t, node.GetValue<string>())
                    : Enum.ToObject(t, (long)node.GetValue<double>());
            }
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(node.GetValue<double>(), t, CultureInfo.InvariantCulture);
            if (t == typeof(DateTime)) return DateTime.Parse(node.GetValue<string>(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (typeof(Object).IsAssignableFrom(t)) return node.GetValueKind() == JsonValueKind.String ? Resources.Load(node.GetValue<string>(), t) : null;
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                var items = node as JsonArray ?? new JsonArray();
                Array array = Array.CreateInstance(e, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(FromNode(items[i], e), i);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                if (node is JsonArray items) foreach (JsonNode item in items) list.Add(FromNode(item, e));
                return list;
            }
            object value = Cloner.CreateObject(t);
            if (node is JsonObject obj) Fill(value, obj);
            return value;
        }

        internal static JsonNode ToNode(object value, Type t)
        {
            if (t == typeof(string)) return JsonValue.Create((string)value ?? "");
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var array = new JsonArray();
                if (value != null) foreach (object item in (IEnumerable)value) array.Add(ToNode(item, e));
                return array;
            }
            if (value == null && !typeof(Object).IsAssignableFrom(t)) value = Cloner.CreateObject(t);
            if (value == null) return null;
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
            if (value is bool b) return JsonValue.Create(b);
            if (value is float f) return JsonValue.Create(f);
            if (value is double d) return JsonValue.Create(d);
            if (value is decimal m) return JsonValue.Create(m);
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(value));
            if (value is DateTime dt) return JsonValue.Create(dt.ToString("o", CultureInfo.InvariantCulture));
            if (value is Object o) return new JsonObject { ["instanceID"] = o.GetInstanceID() };
            var obj = new JsonObject();
            foreach (FieldInfo field in Cloner.FieldsOf(value.GetType()))
                obj[field.Name] = ToNode(field.GetValue(value), field.FieldType);
            return obj;
        }
    }
}
