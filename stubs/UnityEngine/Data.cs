// Stand-in for the Unity engine's Debug, Application, PlayerPrefs and JsonUtility: console logging,
// a temp-folder data path, preferences kept in a JSON file, and Unity-style JSON field mapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(string text, string stack, LogType type)
        {
            Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text + (stack == null ? "" : "\n" + stack));
            Application.Raise(text, stack ?? "", type);
        }
        static string S(object m) { return m == null ? "Null" : m.ToString(); }
        public static void Log(object message) { Write(S(message), null, LogType.Log); }
        public static void LogWarning(object message) { Write(S(message), null, LogType.Warning); }
        public static void LogError(object message) { Write(S(message), null, LogType.Error); }
        public static void LogException(Exception e) { Write(e.GetType().FullName + ": " + e.Message, e.StackTrace, LogType.Exception); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static string lastOpenedURL;
        internal static void Raise(string c, string s, LogType t) { var h = logMessageReceived; if (h != null) h(c, s, t); }
        /// <summary>
        /// This value is fixed at false here; the engine reports true on phone and tablet players.
        /// </summary>
        public static bool isMobilePlatform { get { return false; } }
        public static string persistentDataPath
        {
            get { string p = Path.Combine(Path.GetTempPath(), "unity-standin-data"); Directory.CreateDirectory(p); return p; }
        }
        /// <summary>
        /// Nothing is opened: the address is only kept in lastOpenedURL and logged.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
        static Store s;
        static readonly JsonSerializerOptions opt = new JsonSerializerOptions { IncludeFields = true };
        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Store D
        {
            get
            {
                if (s == null)
                {
                    try { s = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), opt) : null; } catch (Exception) { }
                    s = s ?? new Store();
                }
                return s;
            }
        }
        static void Put<T>(Dictionary<string, T> d, string key, T value)
        {
            // Every set writes the whole store to disk at once, where the engine writes
            // preferences on PlayerPrefs.Save or on quitting. The key is removed from both tables
            // first, so it holds one value: after SetInt("k", 1), GetString("k") gives the
            // default.
            D.ints.Remove(key); D.strings.Remove(key); d[key] = value; Save();
        }
        static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(D, opt)); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return D.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return D.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Put(D.ints, key, value); }
        public static void SetString(string key, string value) { Put(D.strings, key, value ?? ""); }
        public static void DeleteAll() { s = new Store(); Save(); }
    }

    // Maps like the engine: public (or [SerializeField]) instance fields; nested classes only if
    // [Serializable]; arrays and List<T>; enums as numbers; engine objects, dictionaries and
    // properties are skipped; fields missing from the JSON keep their values.
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            Type type = typeof(T);
            if (string.IsNullOrEmpty(json)) return default(T);
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                return (T)Read(doc.RootElement, type, Activator.CreateInstance(type, true));
            }
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var l = new List<FieldInfo>();
            for (; t != null && t != typeof(object); t = t.BaseType)
                l.InsertRange(0, t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Supported(f.FieldType)));
            return l;
        }
        static Type Elem(Type t) { return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null; }
        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            Type e = Elem(t);
            if (e != null) return Elem(e) == null && Supported(e);
            return (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine") && !typeof(IEnumerable).IsAssignableFrom(t) && !t.IsAbstract;
        }

        static object Read(JsonElement e, Type t, object cur)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Null:
                    return t == typeof(string) ? null : cur;
                case JsonValueKind.String:
                    if (t == typeof(string)) return e.GetString();
                    if (t.IsEnum) return Enum.Parse(t, e.GetString(), true);
                    if (t.IsPrimitive) { try { return Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture); } catch (Exception) { } }
                    return cur;
                case JsonValueKind.Number:
                    if (t == typeof(string)) return e.GetRawText();
                    long l; double d = e.GetDouble();
                    if (!e.TryGetInt64(out l)) l = (long)d;
                    if (t.IsEnum) return Enum.ToObject(t, l);
                    if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) return Convert.ChangeType(d, t);
                    if (t == typeof(bool)) return l != 0;
                    if (t.IsPrimitive) return Convert.ChangeType(l, t);
                    return cur;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(bool) ? e.GetBoolean() : cur;
                case JsonValueKind.Array:
                    Type et = Elem(t);
                    if (et == null) return cur;
                    var items = e.EnumerateArray().Select(x => Read(x, et, Default(et))).ToList();
                    if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); return a; }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in items) list.Add(x);
                    return list;
                default:
                    if (t.IsPrimitive || t == typeof(string) || Elem(t) != null) return cur;
                    object o = cur ?? Activator.CreateInstance(t, true);
                    foreach (var f in Fields(t))
                    {
                        JsonElement v;
                        if (e.TryGetProperty(f.Name, out v)) f.SetValue(o, Read(v, f.FieldType, f.GetValue(o)));
                    }
                    return o;
            }
        }
        static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : t == typeof(string) ? null : Activator.CreateInstance(t, true); }

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms))
                Write(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        static void Write(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t.IsPrimitive || t == typeof(decimal)) w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (Elem(t) != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) Write(w, x, Elem(t));
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                if (v == null) v = Activator.CreateInstance(t, true);
                foreach (var f in Fields(t)) { w.WritePropertyName(f.Name); Write(w, f.GetValue(v), f.FieldType); }
                w.WriteEndObject();
            }
        }
    }
}
