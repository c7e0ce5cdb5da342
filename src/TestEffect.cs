using UnityEngine;

/// <summary>
/// Empty test behaviour with no Start or Update work.
/// </summary>
public class TestEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
