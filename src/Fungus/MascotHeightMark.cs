using UnityEngine;

namespace Fungus
{
	/// <summary>
	/// A height on the stage: a mascot shown with this mark stands at its y instead of the location's.
	/// </summary>
	public class MascotHeightMark : MonoBehaviour
	{
	}
}
