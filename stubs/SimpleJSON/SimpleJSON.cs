// Stand-in for the SimpleJSON parser (plug-in, not rebuilt): JSON.Parse hands the text to System.Text.Json and wraps the
// result in nodes read the SimpleJSON way. A missing key or index (and a JSON null) gives a node that equals null and
// reads as null / 0.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(aJSON, options)) return JSONNode.From(doc.RootElement);
        }
    }

    public class JSONNode
    {
        internal static readonly JSONNode Missing = new JSONNode();
        internal string value;

        /// <summary>
        /// The indexers are read-only here. SimpleJSON's indexers also set values, and its node for
        /// a missing key adds itself to its parent when something is assigned to it. This stub
        /// returns the one shared Missing node instead.
        /// </summary>
        public virtual JSONNode this[string aKey] => Missing;
        public virtual JSONNode this[int aIndex] => Missing;
        public virtual int Count => 0;
        public virtual JSONArray AsArray => this as JSONArray;
        public virtual int AsInt => (int)AsDouble;
        double AsDouble => double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { yield break; }

        public static implicit operator string(JSONNode d) => d == null ? null : d.value ?? "";
        public static implicit operator int(JSONNode d) => d == null ? 0 : d.AsInt;
        public static implicit operator float(JSONNode d) => d == null ? 0 : (float)d.AsDouble;

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = a is null || ReferenceEquals(a, Missing), bNull = b is null || ReferenceEquals(b, Missing);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.items[p.Name] = From(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.items.Add(From(item));
                    return arr;
                case JsonValueKind.String: return new JSONNode { value = e.GetString() };
                case JsonValueKind.Null: return Missing;
                // A number keeps its raw text here, so "1.50" reads back as "1.50". SimpleJSON
                // stores a number as a double and prints that double back, giving "1.5".
                default: return new JSONNode { value = e.GetRawText() };
            }
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNode this[int aIndex] => aIndex >= 0 && aIndex < items.Count ? items[aIndex] : Missing;
        public override int Count => items.Count;
        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (JSONNode item in items) yield return new KeyValuePair<string, JSONNode>("", item);
        }
    }

    public class JSONObject : JSONNode
    {
        internal readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();
        public override JSONNode this[string aKey] => items.TryGetValue(aKey, out JSONNode node) ? node : Missing;
        public override int Count => items.Count;
        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => items.GetEnumerator();
    }
}
