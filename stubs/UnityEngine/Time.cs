// Part of the stand-in for the Unity engine (UnityEngine): simulated time (see Loop.cs).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float unscaledTime { get { return Engine.unscaledTime; } }
		public static float unscaledDeltaTime { get { return Engine.frameCount > 0 ? Engine.StepSeconds : 0f; } }
		public static float realtimeSinceStartup { get { return Engine.unscaledTime; } }
		public static float timeSinceLevelLoad { get { return Engine.time - Engine.levelLoadTime; } }
		public static int frameCount { get { return Engine.frameCount; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
	}
}
