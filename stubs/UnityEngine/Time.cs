// Part of the stand-in for the Unity engine (UnityEngine): simulated time (see Loop.cs).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float realtimeSinceStartup { get { return Engine.time; } }
	}
}
