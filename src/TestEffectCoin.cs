using UnityEngine;

/// <summary>
/// Test scene: each press of Space plays the coin effect at this object's transform.
/// </summary>
public class TestEffectCoin : MonoBehaviour {

    
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The arguments 0, 15, 5 and 0.1f are passed through to EffectCoinManager.Play
            // unchanged.
            EffectCoinManager.instance.Play(transform, 0, 15, 5, 0.1f);
        }
	}
}
