// Stand-in for the Unity engine: Resources, TextAsset, PlayerPrefs (a JSON file) and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Text assets are "Resources/&lt;path&gt;.json" beside the program; there is no audio.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            if (path == null)
                return null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Only "Resources/<path>.json" files are found, and always as a TextAsset; Unity loads
            // any asset type kept under a Resources folder.
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
            => values ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        internal static void Clear() => values = null;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every SetString writes the whole file at once; Unity keeps changes in memory and
            // writes them on PlayerPrefs.Save or when the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }

    /// <summary>
    /// Public and [SerializeField] fields: numbers, bools, strings, enums as numbers, [Serializable]
    /// classes, arrays and lists; an Object reference as {"instanceID": N}.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
            => Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });

        public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T));

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType));
        }

        static bool Serializable(Type t)
            => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
               || (t.IsArray && Serializable(t.GetElementType()))
               || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
               || (t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t));

        static JsonNode Write(object value, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return new JsonObject { ["instanceID"] = value is Object o && o ? o.GetInstanceID() : 0 };
            // A null field becomes JSON null here; Unity's serializer keeps no null for
            // [Serializable] classes, arrays or lists and writes an empty instance instead.
            if (value == null)
                return null;
            if (type.IsEnum)
                return JsonValue.Create(Convert.ToInt32(value));
            if (type.IsPrimitive || type == typeof(string))
                return JsonSerializer.SerializeToNode(value, type);
            if (value is IList list)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                return new JsonArray(list.Cast<object>().Select(e => Write(e, element)).ToArray());
            }
            var json = new JsonObject();
            foreach (FieldInfo f in Fields(type))
                json[f.Name] = Write(f.GetValue(value), f.FieldType);
            return json;
        }

        static object Read(JsonNode node, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object found = Engine.FindById(node?["instanceID"]?.GetValue<int>() ?? 0);
                return type.IsInstanceOfType(found) ? found : null;
            }
            if (node == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return Enum.ToObject(type, node.GetValue<int>());
            if (type.IsPrimitive || type == typeof(string))
                return node.Deserialize(type);
            if (type.IsArray)
            {
                JsonArray items = node.AsArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(Read(items[i], type.GetElementType()), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonNode item in node.AsArray())
                    list.Add(Read(item, type.GetGenericArguments()[0]));
                return list;
            }
            object obj = Activator.CreateInstance(type, true);
            JsonObject fields = node.AsObject();
            foreach (FieldInfo f in Fields(type))
                if (fields.ContainsKey(f.Name))
                    f.SetValue(obj, Read(fields[f.Name], f.FieldType));
            return obj;
        }
    }
}
