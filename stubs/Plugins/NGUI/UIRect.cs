// Stand-in for NGUI (UIRect): the common base of widgets and panels; the alpha tween drives the
// alpha of whichever of them its object holds.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
