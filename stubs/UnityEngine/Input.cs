// Part of the stand-in for the Unity engine (UnityEngine): input. A key the host pressed
// (Host.PressKey) is down (GetKeyDown) during the next frame; the mouse stays at (0,0) with its
// buttons up.
namespace UnityEngine
{
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	public enum KeyCode { Escape = 27, Space = 32, S = 115, U = 117, Delete = 127, Keypad0 = 256, F1 = 282, F2 = 283 }
}
