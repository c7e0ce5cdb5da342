/*
 * On start, tweens this object 2 along x, ping-ponging after 0.1 delay.
 */
using UnityEngine;

public class MoveSample : MonoBehaviour
{
	void Start()
	{
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
	}
}
