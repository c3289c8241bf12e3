namespace Fungus
{
	/// <summary>
	/// One pose of a mascot; facing is the way its picture looks, None when it doesn't matter.
	/// </summary>
	public class MascotPose : AlphaModifier
	{
		public FacingDirection facing;
	}
}
