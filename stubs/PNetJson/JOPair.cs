// Stand-in for the PNetJson JSON library: one key and value of a JSONObject.
namespace PNetJson
{
    public class JOPair
    {
        public JOPair(string key, JSONValue value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }
        public JSONValue Value { get; private set; }
    }
}
