// Stand-in for the engine's AudioClip: a named sound asset.
namespace UnityEngine
{
	public partial class AudioClip : Object
	{
	}
}
