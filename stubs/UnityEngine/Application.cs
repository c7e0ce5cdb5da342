// Part of the stand-in for the Unity engine (UnityEngine): the application (an Android phone,
// the game's target), its levels (Scene.cs), paths in the data folder (Device.cs), OpenURL and
// Quit (both logged; Quit stops the host), and the screen (setting GAME_SCREEN, default 1280x720).
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return Device.Folder("files"); } }
		public static string temporaryCachePath { get { return Device.Folder("cache"); } }

		public static void LoadLevel(string name) { Scenes.Request(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Scenes.RequestAsync(name); }

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
			Host.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			foreach (Behaviour b in Engine.behaviours.ToArray()) if (!b.m_destroyed && b.gameObject.activeInHierarchy) Lifecycle.Message(b, Lifecycle.Msg.OnApplicationQuit);
			Host.Stop("Application.Quit");
		}
	}

	public enum RuntimePlatform { WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int s_width, s_height;
		static void Read()
		{
			if (s_width > 0) return;
			s_width = 1280; s_height = 720;
			string[] p = (Environment.GetEnvironmentVariable("GAME_SCREEN") ?? "").ToLowerInvariant().Split('x');
			if (p.Length == 2 && int.TryParse(p[0], out int w) && int.TryParse(p[1], out int h)) { s_width = w; s_height = h; }
		}
		public static int width { get { Read(); return s_width; } }
		public static int height { get { Read(); return s_height; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		internal static void Reset() { s_width = s_height = 0; sleepTimeout = SleepTimeout.SystemSetting; }
	}
}
