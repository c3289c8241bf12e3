namespace Fungus
{
	/// <summary>
	/// What ShowMascot does with its mascot.
	/// </summary>
	public enum MascotDisplayType
	{
		None,
		Show,
		Hide
	}
}
