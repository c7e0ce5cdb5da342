// Part of the stand-in for the Unity engine (UnityEngine): the random number generator.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_rng = new System.Random();

		public static void InitState(int seed) { s_rng = new System.Random(seed); }
		/// <summary>An int in [min, max) (min when max &lt;= min).</summary>
		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max) { return min + (max - min) * (float)s_rng.NextDouble(); }
	}
}
