// Stand-in for the PNetJson JSON library: a JSON array, enumerated item by item.
using System.Collections;
using System.Collections.Generic;

namespace PNetJson
{
    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> _items;

        public JSONArray(IEnumerable<JSONValue> items)
        {
            _items = new List<JSONValue>(items);
        }

        public IEnumerator<JSONValue> GetEnumerator()
        {
            return _items.GetEnumerator();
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
