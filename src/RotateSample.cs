/*
 * On start, punches this object's position 0.25 along y after 0.4 delay.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour
{
	void Start()
	{
		iTween.PunchPosition(gameObject, iTween.Hash("y", .25, "easeType", "easeInOutBack", "delay", .4));
	}
}
