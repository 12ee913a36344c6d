// Replacement for SimpleJSON: a read-only JSON tree over System.Text.Json. A missing key gives a
// node that converts to null and to false.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal string value;

        public virtual JSONNode this[string key] => new JSONNode();

        public JSONObject AsObject => this as JSONObject;

        public static implicit operator string(JSONNode node) => node?.value;

        /// <summary>True for a non-empty text value.</summary>
        public static implicit operator bool(JSONNode node) => !string.IsNullOrEmpty(node?.value);

        internal static JSONNode From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                        obj.children[property.Name] = From(property.Value);
                    return obj;
                case JsonValueKind.String:
                    return new JSONNode { value = element.GetString() };
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return new JSONNode();
                default:
                    return new JSONNode { value = element.GetRawText() };
            }
        }
    }

    public class JSONObject : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> children = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key] => key != null && children.TryGetValue(key, out JSONNode node) ? node : new JSONNode();
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument document = JsonDocument.Parse(text))
                return JSONNode.From(document.RootElement);
        }
    }
}
