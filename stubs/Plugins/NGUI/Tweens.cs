// Stand-in for NGUI (TweenPosition, TweenScale, TweenRotation, TweenAlpha, TweenColor): the tweens of
// a transform's local position, scale and rotation, and of the alpha or colour of the widget or
// panel on the tween's object. Begin(go, duration, value) tweens from the current value to value.
using UnityEngine;

/// <summary>
/// Each Begin reuses or adds the tween, keeps the current value as from and the given one as to,
/// and, when duration is not positive, FinishIfInstant sets the end value at once.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = Lerp(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f, bool isFinished) { transform.localScale = Lerp(from, to, f); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.FinishIfInstant();
		return comp;
	}
}

/// <summary>Tweens the Euler angles from and to.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localRotation = Quaternion.Euler(Lerp(from, to, f)); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Lerp(from, to, f);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		UIRect rect = go.GetComponent<UIRect>();
		comp.from = rect != null ? rect.alpha : 1f;
		comp.to = alpha;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float f, bool isFinished)
	{
		UIWidget widget = GetComponent<UIRect>() as UIWidget;
		// Only a widget is tinted in this stub, while NGUI's TweenColor also tints a Light or a
		// renderer's material.
		if (widget != null) widget.color = new Color(Lerp(from.r, to.r, f), Lerp(from.g, to.g, f), Lerp(from.b, to.b, f), Lerp(from.a, to.a, f));
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		UIWidget widget = go.GetComponent<UIRect>() as UIWidget;
		comp.from = widget != null ? widget.color : Color.white;
		comp.to = color;
		comp.FinishIfInstant();
		return comp;
	}
}
