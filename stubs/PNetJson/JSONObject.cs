// Stand-in for the PNetJson JSON library: a JSON object, its pairs kept in insertion order.
using System.Collections;
using System.Collections.Generic;

namespace PNetJson
{
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly Dictionary<string, JSONValue> _values = new Dictionary<string, JSONValue>();

        public JSONObject(params JOPair[] pairs)
            : this((IEnumerable<JOPair>)pairs)
        {
        }

        public JSONObject(IEnumerable<JOPair> pairs)
        {
            foreach (var pair in pairs)
                Add(pair);
        }

        public int Count { get { return _values.Count; } }

        public IEnumerable<string> Keys { get { return _values.Keys; } }

        /// <summary>
        /// Null for a missing key.
        /// </summary>
        public JSONValue this[string key]
        {
            get
            {
                JSONValue value;
                return _values.TryGetValue(key, out value) ? value : null;
            }
        }

        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        /// <summary>
        /// Throws if the key is already there.
        /// </summary>
        public void Add(string key, JSONValue value)
        {
            _values.Add(key, value);
        }

        public void Add(JOPair pair)
        {
            Add(pair.Key, pair.Value);
        }

        /// <summary>
        /// Does nothing for a missing key.
        /// </summary>
        public void Remove(string key)
        {
            _values.Remove(key);
        }

        /// <summary>
        /// Throws if the text is not JSON; null if it is JSON but not an object.
        /// </summary>
        public static JSONObject Parse(string text)
        {
            var value = JSONValue.Parse(text);
            return value != null && value.Type == JSONValueType.Object ? value.Obj : null;
        }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return new JSONValue(this).ToString();
        }
    }
}
