// Stand-in for the engine's ScriptableObject: a data asset (Resources loads them from JSON).
namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
	}
}
