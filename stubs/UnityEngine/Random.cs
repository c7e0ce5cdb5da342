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
		public static float value { get { return (float)s_rng.NextDouble(); } }
		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}
