// Stand-in for NGUI (UITweener): the base of the tweens. A tween moves its factor from 0 to 1
// (or back) over duration seconds of simulated time, after delay, shapes it by method and sets its
// value each frame; when it ends it sets the final value, disables itself and runs onFinished.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField] float mFactor;
	Direction mDirection = Direction.Forward;
	bool mStarted;
	float mStartTime;

	void Update()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime) return;

		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * (int)mDirection;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= 1f;
			else if (mFactor < 0f) mFactor += 1f;
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = Direction.Reverse; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = Direction.Forward; }
		}
		else if (mFactor >= 1f || mFactor <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		Sample(mFactor, false);
	}

	/// <summary>Sets the value that the tween has at this factor.</summary>
	void Sample(float factor, bool isFinished)
	{
		OnUpdate(Ease(Mathf.Clamp01(factor)), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	float Ease(float f)
	{
		switch (method)
		{
			case Method.EaseIn: return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
			case Method.EaseOut: return Mathf.Sin(f * Mathf.PI * 0.5f);
			case Method.EaseInOut: return (1f - Mathf.Cos(f * Mathf.PI)) * 0.5f;
			case Method.BounceIn: return 1f - Bounce(1f - f);
			default: return f;
		}
	}

	// Falls to 1 and bounces off it three times, each bounce lower.
	static float Bounce(float f)
	{
		const float k = 7.5625f, d = 2.75f;
		if (f < 1f / d) return k * f * f;
		if (f < 2f / d) { f -= 1.5f / d; return k * f * f + 0.75f; }
		if (f < 2.5f / d) { f -= 2.25f / d; return k * f * f + 0.9375f; }
		f -= 2.625f / d;
		return k * f * f + 0.984375f;
	}

	void Play(bool forward)
	{
		mDirection = forward ? Direction.Forward : Direction.Reverse;
		mStarted = false;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Back to the start of the current direction, to play again (after delay).</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection == Direction.Reverse ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate.Callback callback) { EventDelegate.Add(onFinished, callback); }

	/// <summary>The tween T of the object (added when missing), set to play once forward from factor 0.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.style = Style.Once;
		comp.mFactor = 0f;
		comp.mDirection = Direction.Forward;
		comp.mStarted = false;
		comp.enabled = true;
		return comp;
	}

	/// <summary>A tween of no duration lands on its end value at once.</summary>
	protected void FinishIfInstant()
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}

	protected static float Lerp(float a, float b, float f) { return a * (1f - f) + b * f; }
	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a * (1f - f) + b * f; }
}
