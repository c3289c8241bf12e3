namespace Fungus
{
	/// <summary>
	/// How thick the border fog is; None clears it.
	/// </summary>
	public enum FogVisual
	{
		None,
		Light,
		Dense
	}
}
