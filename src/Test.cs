using UnityEngine;

/// <summary>
/// Test scene that only starts a broadcast with the 1400 distance.
/// </summary>
public class Test : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        // Both callback arguments are left null.
        MgrBroadcast.instance.InitData(RacingDistance.DISTANCE1400, null, null);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
