// Stand-in for the PNetJson JSON library: one JSON value (string, number, boolean, object or
// array). A JSON null is a null reference. Parsing is handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace PNetJson
{
    public class JSONValue : IEnumerable<JSONValue>
    {
        private string _str;
        private double _number;
        private bool _boolean;
        private JSONObject _obj;
        private JSONArray _array;

        public JSONValue(string value)
        {
            Str = value;
        }

        public JSONValue(double value)
        {
            Type = JSONValueType.Number;
            _number = value;
        }

        public JSONValue(bool value)
        {
            Type = JSONValueType.Boolean;
            _boolean = value;
        }

        public JSONValue(JSONObject value)
        {
            Type = JSONValueType.Object;
            _obj = value;
        }

        public JSONValue(JSONArray value)
        {
            Type = JSONValueType.Array;
            _array = value;
        }

        public JSONValueType Type { get; private set; }

        /// <summary>
        /// Setting turns the value into a string in place.
        /// </summary>
        public string Str
        {
            get { return Get(JSONValueType.String, _str); }
            set
            {
                Type = JSONValueType.String;
                _str = value;
            }
        }

        public double Number { get { return Get(JSONValueType.Number, _number); } }
        public bool Boolean { get { return Get(JSONValueType.Boolean, _boolean); } }
        public JSONObject Obj { get { return Get(JSONValueType.Object, _obj); } }
        public JSONArray Array { get { return Get(JSONValueType.Array, _array); } }

        /// <summary>
        /// The value of an object's key, null for a missing key.
        /// </summary>
        public JSONValue this[string key] { get { return Obj[key]; } }

        // A value read as another type than it holds throws.
        private T Get<T>(JSONValueType type, T value)
        {
            if (Type != type)
                throw new InvalidOperationException("JSON value is " + Type + ", not " + type);
            return value;
        }

        public static implicit operator JSONValue(bool value) { return new JSONValue(value); }
        public static implicit operator JSONValue(int value) { return new JSONValue(value); }
        public static implicit operator JSONValue(float value) { return new JSONValue(value); }
        public static implicit operator JSONValue(double value) { return new JSONValue(value); }
        public static implicit operator JSONValue(string value) { return value == null ? null : new JSONValue(value); }
        public static implicit operator JSONValue(JSONObject value) { return value == null ? null : new JSONValue(value); }
        public static implicit operator JSONValue(JSONArray value) { return value == null ? null : new JSONValue(value); }

        public static implicit operator bool(JSONValue value) { return value.Boolean; }
        public static implicit operator int(JSONValue value) { return (int)value.Number; }
        public static implicit operator float(JSONValue value) { return (float)value.Number; }
        public static implicit operator double(JSONValue value) { return value.Number; }
        public static implicit operator string(JSONValue value) { return value == null ? null : value.Str; }

        /// <summary>
        /// The items of an array.
        /// </summary>
        public IEnumerator<JSONValue> GetEnumerator()
        {
            return Array.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Throws on text that is not JSON.
        /// </summary>
        public static JSONValue Parse(string text)
        {
            using (var doc = JsonDocument.Parse(text))
                return FromElement(doc.RootElement);
        }

        private static JSONValue FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String:
                    return new JSONValue(e.GetString());
                case JsonValueKind.Number:
                    return new JSONValue(e.GetDouble());
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JSONValue(e.GetBoolean());
                case JsonValueKind.Object:
                    var obj = new JSONObject();
                    foreach (var p in e.EnumerateObject())
                        obj.Add(p.Name, FromElement(p.Value));
                    return new JSONValue(obj);
                case JsonValueKind.Array:
                    var items = new List<JSONValue>();
                    foreach (var item in e.EnumerateArray())
                        items.Add(FromElement(item));
                    return new JSONValue(new JSONArray(items));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Compact JSON text that Parse reads back.
        /// </summary>
        public override string ToString()
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer, this);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void Write(Utf8JsonWriter writer, JSONValue value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            switch (value.Type)
            {
                case JSONValueType.String:
                    writer.WriteStringValue(value._str);
                    break;
                case JSONValueType.Number:
                    writer.WriteNumberValue(value._number);
                    break;
                case JSONValueType.Boolean:
                    writer.WriteBooleanValue(value._boolean);
                    break;
                case JSONValueType.Object:
                    writer.WriteStartObject();
                    foreach (var pair in value._obj)
                    {
                        writer.WritePropertyName(pair.Key);
                        Write(writer, pair.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case JSONValueType.Array:
                    writer.WriteStartArray();
                    foreach (var item in value._array)
                        Write(writer, item);
                    writer.WriteEndArray();
                    break;
            }
        }
    }
}
