using System;
using UnityEngine;

public class RoulletPin : MonoBehaviour
{
    // Use this for initialization

    private void Start()
    {
    }

    // Update is called once per frame

    private void Update()
    {
    }

    /// <summary>
    /// Animation event. Plays the pin sound on every event and chains the "RoulletPin" clip into
    /// "RoulletPin_1".
    /// </summary>
    private void OnEventAnimationEnd(string strParameter)
    {
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.ROULETTE_PIN, SoundLayer.Popup);

        if (strParameter.Equals("RoulletPin"))
        {
            GetComponent<Animation>().Play("RoulletPin_1");
        }
    }
}
