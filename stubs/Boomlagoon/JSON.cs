// Stand-in for Boomlagoon JSON: JSONObject, JSONArray and JSONValue, read with JsonDocument, written with Utf8JsonWriter.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

    public class JSONValue
    {
        public JSONValueType Type = JSONValueType.Null;
        public string Str;
        public double Number;
        public bool Boolean;
        public JSONObject Obj;
        public JSONArray Array;

        public static implicit operator JSONValue(string s) => new JSONValue { Type = JSONValueType.String, Str = s };
        public static implicit operator JSONValue(double n) => new JSONValue { Type = JSONValueType.Number, Number = n };
        public static implicit operator JSONValue(bool b) => new JSONValue { Type = JSONValueType.Boolean, Boolean = b };
        public static implicit operator JSONValue(JSONObject o) => new JSONValue { Type = JSONValueType.Object, Obj = o };
        public static implicit operator JSONValue(JSONArray a) => new JSONValue { Type = JSONValueType.Array, Array = a };

        internal static JSONValue Parse(string text)
        {
            try
            {
                using var doc = JsonDocument.Parse(text);
                return From(doc.RootElement);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        static JSONValue From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JSONObject();
                    foreach (var p in e.EnumerateObject())
                        o.Add(p.Name, From(p.Value));
                    return o;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (var item in e.EnumerateArray())
                        a.items.Add(From(item));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
            }
            return new JSONValue();
        }

        void Write(Utf8JsonWriter w)
        {
            if (Type == JSONValueType.String) w.WriteStringValue(Str);
            else if (Type == JSONValueType.Number) w.WriteNumberValue(Number);
            else if (Type == JSONValueType.Boolean) w.WriteBooleanValue(Boolean);
            else if (Type == JSONValueType.Object)
            {
                w.WriteStartObject();
                foreach (var p in Obj.values)
                {
                    w.WritePropertyName(p.Key);
                    p.Value.Write(w);
                }
                w.WriteEndObject();
            }
            else if (Type == JSONValueType.Array)
            {
                w.WriteStartArray();
                foreach (var item in Array.items)
                    item.Write(w);
                w.WriteEndArray();
            }
            else w.WriteNullValue();
        }

        public override string ToString()
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream))
                Write(w);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    public class JSONObject
    {
        internal Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

        public static JSONObject Parse(string text) => JSONValue.Parse(text)?.Obj;

        public void Add(string key, JSONValue value) => values[key] = value;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        JSONValue Get(string key) => values.TryGetValue(key, out var v) ? v : new JSONValue();
        /// <summary>
        /// A missing key gives 0 here; Boomlagoon's GetNumber logs an error and gives NaN instead.
        /// </summary>
        public double GetNumber(string key) => Get(key).Number;
        public string GetString(string key) => Get(key).Str;
        public bool GetBoolean(string key) => Get(key).Boolean;
        public override string ToString() => ((JSONValue)this).ToString();
    }

    public class JSONArray
    {
        internal List<JSONValue> items = new List<JSONValue>();

        public static JSONArray Parse(string text) => JSONValue.Parse(text)?.Array;

        public int Length => items.Count;
        public JSONValue this[int index] => items[index];
    }
}
