// Stand-in for iTween: tweens driven by an iTween component on the tweened object over simulated
// time (Time.deltaTime), with delay, easeType (enum or name), loopType pingPong (back and forth
// forever) and onComplete, which is sent by SendMessage to onCompleteTarget (default: the tweened
// object) with onCompleteParams.
// The camera fade is the object "iTween Camera Fade", whose Fade component holds the amount of
// black over the screen (0 clear, 1 black).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutBack }
	public enum LoopType { none, pingPong }

	/// <summary>The screen fade held by the camera fade object.</summary>
	public class Fade : MonoBehaviour
	{
		public float amount;
	}

	const string CameraFadeName = "iTween Camera Fade";

	float mTime = 1f, mDelay, mElapsed;
	EaseType mEase = EaseType.easeOutExpo;
	LoopType mLoop = LoopType.none;
	bool mForward = true, mStarted, mPunch;
	Action mBegin;
	Action<float> mApply;
	string mOnComplete;
	object mOnCompleteParams;
	GameObject mOnCompleteTarget;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>The camera fade object (made when missing), clear at first.</summary>
	public static GameObject CameraFadeAdd()
	{
		GameObject go = GameObject.Find(CameraFadeName);
		if (go.GetComponent<Fade>() == null) go.AddComponent<Fade>();
		return go;
	}

	/// <summary>Fades the screen to "amount".</summary>
	public static void CameraFadeTo(Hashtable args)
	{
		Fade fade = CameraFadeAdd().GetComponent<Fade>();
		float from = 0f, to = ToFloat(Arg(args, "amount"), 0f);
		iTween tween = Launch(fade.gameObject, args);
		tween.mBegin = () => from = fade.amount;
		tween.mApply = f => fade.amount = from + (to - from) * f;
	}

	/// <summary>Moves the object by x, y, z in its local space.</summary>
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Vector3 start = Vector3.zero, by = Amount(args);
		Transform t = target.transform;
		iTween tween = Launch(target, args);
		tween.mBegin = () => start = t.localPosition;
		tween.mApply = f => t.localPosition = start + by * f;
	}

	/// <summary>Knocks the object by x, y, z and lets it swing back to where it was.</summary>
	public static void PunchPosition(GameObject target, Hashtable args)
	{
		Vector3 start = Vector3.zero, by = Amount(args);
		Transform t = target.transform;
		iTween tween = Launch(target, args);
		tween.mPunch = true;
		tween.mBegin = () => start = t.localPosition;
		tween.mApply = f => t.localPosition = start + by * ((1f - f) * Mathf.Sin(f * Mathf.PI * 3f));
	}

	// A new tween replaces the ones running on the object.
	static iTween Launch(GameObject target, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>())
		{
			old.enabled = false;
			Destroy(old);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.mTime = ToFloat(Arg(args, "time"), 1f);
		tween.mDelay = ToFloat(Arg(args, "delay"), 0f);
		object ease = Arg(args, "easeType");
		if (ease is EaseType) tween.mEase = (EaseType)ease;
		else if (ease != null) tween.mEase = (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
		object loop = Arg(args, "loopType");
		if (loop is LoopType) tween.mLoop = (LoopType)loop;
		else if (loop != null) tween.mLoop = (LoopType)Enum.Parse(typeof(LoopType), loop.ToString(), true);
		tween.mOnComplete = Arg(args, "onComplete") as string;
		tween.mOnCompleteParams = Arg(args, "onCompleteParams");
		tween.mOnCompleteTarget = Arg(args, "onCompleteTarget") as GameObject ?? target;
		return tween;
	}

	// Keys are matched without regard to case.
	static object Arg(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args)
			if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
		return null;
	}

	static float ToFloat(object value, float fallback) { return value == null ? fallback : Convert.ToSingle(value); }

	static Vector3 Amount(Hashtable args)
	{
		return new Vector3(ToFloat(Arg(args, "x"), 0f), ToFloat(Arg(args, "y"), 0f), ToFloat(Arg(args, "z"), 0f));
	}

	void Update()
	{
		if (!mStarted)
		{
			mDelay -= Time.deltaTime;
			if (mDelay > 0f) return;
			mStarted = true;
			mBegin();
		}
		mElapsed += Time.deltaTime;
		float f = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		mApply(mPunch ? f : Ease(mForward ? f : 1f - f));
		if (f < 1f) return;

		mElapsed = 0f;
		if (mLoop == LoopType.pingPong) mForward = !mForward;
		else
		{
			Destroy(this);
			if (!string.IsNullOrEmpty(mOnComplete) && mOnCompleteTarget != null)
			{
				if (mOnCompleteParams == null) mOnCompleteTarget.SendMessage(mOnComplete, SendMessageOptions.DontRequireReceiver);
				else mOnCompleteTarget.SendMessage(mOnComplete, mOnCompleteParams, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	float Ease(float f)
	{
		switch (mEase)
		{
			case EaseType.easeInOutExpo:
				if (f <= 0f || f >= 1f) return f;
				return f < 0.5f ? Mathf.Pow(2f, 20f * f - 10f) * 0.5f : 1f - Mathf.Pow(2f, 10f - 20f * f) * 0.5f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - f * f);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (f - 1f) * (f - 1f));
			case EaseType.easeInOutBack:
			{
				const float s = 1.70158f * 1.525f;
				float g = f * 2f;
				if (g < 1f) return 0.5f * g * g * ((s + 1f) * g - s);
				g -= 2f;
				return 0.5f * (g * g * ((s + 1f) * g + s) + 2f);
			}
			default: return f >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * f);
		}
	}
}
