// Stand-in for the PNetJson JSON library: the kind of value a JSONValue holds.
namespace PNetJson
{
    public enum JSONValueType
    {
        String,
        Number,
        Boolean,
        Object,
        Array
    }
}
