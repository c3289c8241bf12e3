/*
 * Sets the cursor at start-up, sizes the orthographic view and, each frame unless a video is
 * playing, moves registered parallax layers by device tilt. Each layer is offset from its
 * StartPosition. F1 toggles the effect, and turning it off puts the layers back at their start
 * positions once.
 */
using System.Collections.Generic;

using UnityEngine;

using Cursor = UnityEngine.Cursor;


public class GraphicsManager : BaseManager<GraphicsManager>
{
	public CursorMode CursorMode = CursorMode.ForceSoftware;
	public Texture2D CursorTexture;
	public Vector2 CursorPoint;

	public List<ParallaxLayer> ParallaxLayers = new List<ParallaxLayer>();

	private bool _parallaxChanged;
	private Vector3 _lastAcc;

	protected override void Initialize()
	{
		base.Initialize();
		SetCursor(CursorTexture);
	}

	void Update()
	{
        // HINT: не обновляем параллакс во время видео
        if (VideoManager.Instance.IsPlaying) return;

		UpdateParallax();
	}

	public static float ParallaxScale
	{
		// With parallax on, the view shrinks by the largest possible shift. For example, a max of
		// 0.1 and a power of 0.5 give 0.95; with parallax off the scale is 1.
		get { return GameSettings.Parallax ? 1 - Mathf.Abs(ImplicitSettings.Instance.Parallax.GetMax()*ImplicitSettings.Instance.Parallax.Power) : 1; }
	}

	public static float ViewOrtho(bool parallax = true)
	{
		var settings = ImplicitSettings.Instance;
		float pixelsPerUnit = settings.PixelsPerUnit;
		var baseScreenSize = settings.BaseScreenSize;

		float screenAspect = 1.0f * Screen.width / Screen.height;
		// A screen wider than the base aspect fits the base height. Otherwise the base width is
		// fitted. For example, a 1920x1080 base at 100 pixels per unit on a 4:3 screen gives 19.2
		// / 2 / 1.333 = 7.2.
		float result = screenAspect > settings.BaseScreenSize.x / settings.BaseScreenSize.y
			? (baseScreenSize.y / pixelsPerUnit / 2.0f)
			: (baseScreenSize.x / pixelsPerUnit / 2.0f / screenAspect);
		return parallax ? result * ParallaxScale : result;
	}


	#region Cursor stuff

	public static bool CursorVisible
	{
		get { return Cursor.visible; }
		set { Cursor.visible = value; }
	}

	/// <summary>
	/// ставит указанный курсор.
	/// </summary>
	public void SetCursor(Texture2D curTex)
	{
		// && binds tighter than ||, so this returns for a null texture, or on a mobile device
		// outside the editor.
		if (curTex == null || !Application.isEditor && Application.isMobilePlatform) return;

		CursorTexture = curTex;
		Cursor.SetCursor(CursorTexture, CursorPoint, CursorMode);
	}

	#endregion

	#region Simple parallax

	/// <summary>
	/// чтобы слои с этим скриптом перемещались относительно углов экрана.
	/// </summary>
	public static void RegisterParallaxObject(ParallaxLayer layer)
	{
		if (layer == null) return;
		// A duplicate registration is logged and ignored.
		if (Instance.ParallaxLayers.Contains(layer))
		{
			Debug.LogError("Parallax already registered!");
			return;
		}

		Instance.ParallaxLayers.Add(layer);
	}

	/// <summary>
	/// отменяет регистрацию слоя, чтобы он не был учитывался.
	/// уместно например, при смене сцены, но не экрана.
	/// </summary>
	public static void UnregisterParallaxObject(ParallaxLayer layer)
	{
		if (_instance == null) return;

		// Tested with "is", as a destroyed layer equals null yet must still leave the list.
		if (layer is null) return;

		Instance.ParallaxLayers.Remove(layer);
	}

	/// <summary>
	/// отменяет регистрацию всех зарегистрированных объектов, чтобы не лезли в глаза.
	/// </summary>
	public static void UnregisterAllParallaxObjects()
	{
		// Each call removes entry 0, so the loop ends when the list is empty.
		while (Instance.ParallaxLayers.Count > 0)
			UnregisterParallaxObject(Instance.ParallaxLayers[0]);
	}

	public void UpdateParallax()
	{
		if (Input.GetKeyDown(KeyCode.F1))
		{
			GameSettings.Parallax = !GameSettings.Parallax;
		}

		if (GameSettings.Parallax)
		{
			Vector2 halfSize =
				new Vector2(ImplicitSettings.Instance.BaseScreenSize.x, ImplicitSettings.Instance.BaseScreenSize.y) /
				ImplicitSettings.Instance.PixelsPerUnit / 2.0f;

			Vector3 acc = Input.acceleration * ImplicitSettings.Instance.Parallax.AccelerationSens;

			// _lastAcc trails the current reading at a rate set by deltaTime. Their difference
			// therefore fades out under a steady tilt, and only changes in tilt move the layers.
			_lastAcc = Vector3.Lerp(_lastAcc, acc, Time.deltaTime);

			var direction = acc - _lastAcc;
			// The offset is opposite to the tilt change, scaled to half the base screen in units,
			// and clamped to that half size.
			Vector3 deltaThisFrame = -Vector3.Scale(direction, halfSize);
			deltaThisFrame.x = Mathf.Clamp(deltaThisFrame.x, -halfSize.x, halfSize.x);
			deltaThisFrame.y = Mathf.Clamp(deltaThisFrame.y, -halfSize.y, halfSize.y);
			deltaThisFrame.z = 0;

			foreach (var layer in ParallaxLayers)
			{
				if (layer == null || !layer.gameObject.activeInHierarchy) continue;
				
				Vector3 delta = Vector3.Scale(deltaThisFrame, layer.ParallaxScale*ImplicitSettings.Instance.Parallax.Power)/2.0f;

				// sync issues when scene is leaving
				if (layer == null || !layer.gameObject.activeInHierarchy) continue;

				// Custom layers use their own Sensitivity; the other modes look up a shared
				// multiplier.
				var position = layer.StartPosition +
					delta * (layer.Mode == ParallaxMode.Custom ? layer.Sensitivity : ImplicitSettings.Instance.Parallax.Get(layer.Mode));


				// Eases toward the target, so a larger Smooth value gives slower motion.
				layer.transform.position = Vector3.Lerp(layer.transform.position, position,
					Time.deltaTime / ImplicitSettings.Instance.Parallax.Smooth);
			}

			// Records that layers were moved, so the else branch resets them only once after
			// parallax is turned off.
			_parallaxChanged = true;
		}
		else if (_parallaxChanged)
		{
			ResetParallax();
			_parallaxChanged = false;
		}
	}

	public static void ResetParallax()
	{
		foreach (var layer in Instance.ParallaxLayers)
		{
			if (layer == null) continue;
			layer.transform.position = layer.StartPosition;
		}
	}

	#endregion
}
