using System;
using UnityEngine;

/// <summary>
/// Settings the player never sees, read once from Resources/ImplicitSettings.
/// </summary>
public class ImplicitSettings : ScriptableObject
{
	[Serializable]
	public class ParallaxSettings
	{
		/// <summary>
		/// How far each depth moves, as a share of half the base screen.
		/// </summary>
		public float Far;
		public float Middle;
		public float Near;

		public float Power = 1;
		public float AccelerationSens = 1;

		/// <summary>
		/// Seconds a layer takes to catch up with the tilt; smaller is faster.
		/// </summary>
		public float Smooth = 1;

		public float Get(ParallaxMode mode)
		{
			switch (mode)
			{
				case ParallaxMode.Far:
					return Far;
				case ParallaxMode.Near:
					return Near;
				default:
					return Middle;
			}
		}

		public float GetMax()
		{
			return Mathf.Max(Mathf.Abs(Far), Mathf.Max(Mathf.Abs(Middle), Mathf.Abs(Near)));
		}
	}

	private static ImplicitSettings _instance;

	public float PixelsPerUnit = 100;
	public Vector2 BaseScreenSize = new Vector2(1920, 1080);
	public ParallaxSettings Parallax = new ParallaxSettings();

	public static ImplicitSettings Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Resources.Load<ImplicitSettings>("ImplicitSettings");
			}

			return _instance;
		}
	}
}
