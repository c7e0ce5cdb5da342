// Stand-in for NGUI (NGUITools, RealTime): the helpers the game calls, and real time (which here is
// the engine's simulated real time).
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, at the parent's origin, unrotated, unscaled.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}
