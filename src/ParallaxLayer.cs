using UnityEngine;

/// <summary>
/// A layer that GraphicsManager moves against the device tilt, around where it stood at the start.
/// </summary>
public class ParallaxLayer : MonoBehaviour
{
	public Vector3 ParallaxScale = Vector3.one;
	public ParallaxMode Mode = ParallaxMode.Middle;

	/// <summary>
	/// Used instead of the settings' value when Mode is Custom.
	/// </summary>
	public float Sensitivity = 1;

	public Vector3 StartPosition
	{ get; private set; }

	private void Start()
	{
		StartPosition = transform.position;
		GraphicsManager.RegisterParallaxObject(this);
	}

	private void OnDestroy()
	{
		GraphicsManager.UnregisterParallaxObject(this);
	}
}
