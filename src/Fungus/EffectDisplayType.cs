namespace Fungus
{
	/// <summary>
	/// What an effect command does with its effect; None leaves it as it is.
	/// </summary>
	public enum EffectDisplayType
	{
		None,
		Show,
		Hide
	}
}
