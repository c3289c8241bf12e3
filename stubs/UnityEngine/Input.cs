// Stand-in for the engine's Input: the host or a test sets the mouse, keys and acceleration; a
// press or release set between frames shows as Down/Up during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		F1
	}

	public static partial class Input
	{
		private static readonly HashSet<int> _buttons = new HashSet<int>();
		private static readonly HashSet<int> _buttonsDown = new HashSet<int>();
		private static readonly HashSet<int> _buttonsUp = new HashSet<int>();
		private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

		/// <summary>Screen pixels; set by the host.</summary>
		public static Vector3 mousePosition { get; set; }

		/// <summary>Device tilt; set by the host.</summary>
		public static Vector3 acceleration { get; set; }

		/// <summary>Host API: presses (true) or releases (false) a mouse button.</summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed && _buttons.Add(button)) _buttonsDown.Add(button);
			if (!pressed && _buttons.Remove(button)) _buttonsUp.Add(button);
		}

		/// <summary>Host API: presses (true) or releases (false) a key.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && _keys.Add(key)) _keysDown.Add(key);
			if (!pressed) _keys.Remove(key);
		}

		public static bool GetMouseButton(int button)
		{
			return _buttons.Contains(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return _buttonsDown.Contains(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return _buttonsUp.Contains(button);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _keysDown.Contains(key);
		}

		internal static void EndFrame()
		{
			_buttonsDown.Clear();
			_buttonsUp.Clear();
			_keysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			_buttons.Clear();
			_keys.Clear();
			mousePosition = default(Vector3);
			acceleration = default(Vector3);
		}
	}
}
