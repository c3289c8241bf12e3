/// <summary>
/// How far a parallax layer moves with the tilt: by the settings' value for its depth, or by its
/// own Sensitivity when Custom.
/// </summary>
public enum ParallaxMode
{
	Far,
	Middle,
	Near,
	Custom
}
