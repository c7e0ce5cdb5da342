// Stand-in for HOTween (Holoville.HOTween): HOTween.To tweens the named properties or fields of a
// target to the given values over simulated time (Time.deltaTime), from the values they have when
// it starts; a Sequence plays its appended tweens one after another. One hidden object "HOTween"
// runs them every frame.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutCirc }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.Linear;

		public TweenParms Prop(string name, object value)
		{
			props.Add(new KeyValuePair<string, object>(name, value));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}
	}

	public class SequenceParms { }

	public class Tweener
	{
		readonly object mTarget;
		readonly float mDuration;
		readonly TweenParms mParms;
		object[] mFrom;
		float mElapsed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			mTarget = target;
			mDuration = duration;
			mParms = parms;
		}

		/// <summary>Advances by dt; true once the end values are set (or the target is gone).</summary>
		internal bool Step(float dt)
		{
			Object unityObject = mTarget as Object;
			if (!ReferenceEquals(unityObject, null) && unityObject == null) return true; // target destroyed: the tween ends
			if (mFrom == null)
			{
				mFrom = new object[mParms.props.Count];
				for (int i = 0; i < mFrom.Length; i++) mFrom[i] = Get(mParms.props[i].Key);
			}
			mElapsed += dt;
			float f = mDuration > 0f ? Mathf.Clamp01(mElapsed / mDuration) : 1f;
			float e = mParms.ease == EaseType.EaseOutCirc ? Mathf.Sqrt(1f - (f - 1f) * (f - 1f)) : f;
			for (int i = 0; i < mFrom.Length; i++) Set(mParms.props[i].Key, Lerp(mFrom[i], mParms.props[i].Value, e));
			return f >= 1f;
		}

		static object Lerp(object a, object b, float f)
		{
			if (b is Vector3) return (Vector3)a * (1f - f) + (Vector3)b * f;
			return System.Convert.ToSingle(a) * (1f - f) + System.Convert.ToSingle(b) * f;
		}

		const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		object Get(string name)
		{
			PropertyInfo p = mTarget.GetType().GetProperty(name, Flags);
			return p != null ? p.GetValue(mTarget) : mTarget.GetType().GetField(name, Flags).GetValue(mTarget);
		}

		void Set(string name, object value)
		{
			PropertyInfo p = mTarget.GetType().GetProperty(name, Flags);
			if (p != null) p.SetValue(mTarget, value);
			else mTarget.GetType().GetField(name, Flags).SetValue(mTarget, value);
		}
	}

	public class Sequence
	{
		readonly List<Tweener> mItems = new List<Tweener>();
		int mIndex;

		public Sequence(SequenceParms parms) { }

		/// <summary>The tween runs in the sequence, after the ones appended before it, instead of alone.</summary>
		public void Append(Tweener tweener)
		{
			HOTween.Running.Remove(tweener);
			mItems.Add(tweener);
		}

		public void Play() { HOTween.Run(this); }

		internal bool Step(float dt)
		{
			while (mIndex < mItems.Count && mItems[mIndex].Step(dt))
			{
				mIndex++;
				dt = 0f;
			}
			return mIndex >= mItems.Count;
		}
	}

	public class HOTween : MonoBehaviour
	{
		internal static readonly List<Tweener> Running = new List<Tweener>();
		static readonly List<Sequence> s_sequences = new List<Sequence>();
		static HOTween s_driver;

		/// <summary>Starts tweening target's properties in parms to their values over duration seconds.</summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms);
			Driver();
			Running.Add(tweener);
			return tweener;
		}

		internal static void Run(Sequence sequence)
		{
			Driver();
			if (!s_sequences.Contains(sequence)) s_sequences.Add(sequence);
		}

		static void Driver()
		{
			if (s_driver != null) return;
			GameObject go = new GameObject("HOTween");
			DontDestroyOnLoad(go);
			s_driver = go.AddComponent<HOTween>();
		}

		void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tweener t in Running.ToArray())
				if (t.Step(dt)) Running.Remove(t);
			foreach (Sequence s in s_sequences.ToArray())
				if (s.Step(dt)) s_sequences.Remove(s);
		}
	}
}
