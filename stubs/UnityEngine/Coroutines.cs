// Part of the stand-in for the Unity engine (UnityEngine): coroutines and the things they yield.
// A coroutine runs to its first yield when started, then resumes after Update of a later frame:
// null or any other object = next frame, WaitForSeconds = simulated seconds, WaitForEndOfFrame =
// after OnGUI, a Coroutine = when it has finished, an IEnumerator = run nested to completion
// first, AsyncOperation / WWW = when done. It ends when its script's object is destroyed or
// deactivated, or by StopCoroutine; an exception in it is logged and ends it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_name;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal int m_frame;          // resume at this frame or later
		internal float m_until;        // WaitForSeconds: resume at this time
		internal bool m_endOfFrame;    // waiting for the end of frame m_frame
		internal object m_waitOn;      // Coroutine or AsyncOperation
		internal Coroutine m_waiter;   // the coroutine that yielded this one
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> s_running = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (!owner || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + (owner ? owner.name : "null") + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = owner, m_name = name };
			c.m_stack.Push(routine);
			s_running.Add(c);
			Advance(c);
			return c;
		}

		public static Coroutine StartByName(MonoBehaviour owner, string methodName, object arg)
		{
			MethodInfo mi = Messages.Pick(owner.GetType(), methodName, arg);
			if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started! (" + owner.GetType().Name + ")");
				return null;
			}
			object[] args = mi.GetParameters().Length == 0 ? null : new object[] { arg == Messages.None ? Messages.Default(mi.GetParameters()[0].ParameterType) : arg };
			IEnumerator e;
			try { e = (IEnumerator)mi.Invoke(owner, args); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
			return Start(owner, e, methodName);
		}

		public static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_running) if (c.m_owner == (object)owner && !c.m_done && which(c)) c.m_done = true;
		}

		/// <summary>Resumes the coroutines that are due (the end-of-frame ones when endOfFrame).</summary>
		public static void Tick(bool endOfFrame)
		{
			foreach (Coroutine c in s_running.ToArray())
			{
				if (c.m_done) continue;
				if (!c.m_owner || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; continue; }
				if (c.m_endOfFrame != endOfFrame || c.m_frame > Engine.frameCount) continue;
				if (c.m_until > Engine.time + 1E-5f) continue;
				if (c.m_waitOn is Coroutine inner && !inner.m_done) continue;
				if (c.m_waitOn is AsyncOperation op && !op.isDone) continue;
				Advance(c);
			}
			s_running.RemoveAll(c => c.m_done);
		}

		static void Advance(Coroutine c)
		{
			c.m_waitOn = null; c.m_until = 0f; c.m_endOfFrame = false;
			while (!c.m_done)
			{
				IEnumerator top = c.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.m_done = true; break; }
				if (c.m_done) break;
				if (!more)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0) { c.m_done = true; break; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.m_stack.Push(nested); continue; }
				if (y is Coroutine inner && inner.m_done) continue;
				c.m_frame = Engine.frameCount + 1;
				if (y is WaitForSeconds w) c.m_until = Engine.time + w.m_Seconds;
				else if (y is WaitForEndOfFrame) { c.m_endOfFrame = true; c.m_frame = Engine.inFrame && !Engine.pastEndOfFrame ? Engine.frameCount : Engine.frameCount + 1; }
				else if (y is Coroutine co) { c.m_waitOn = co; co.m_waiter = c; c.m_frame = 0; }
				else if (y is AsyncOperation op) c.m_waitOn = op;
				return;
			}
			// finished: a coroutine that yielded this one goes on at once, as Unity does
			Coroutine waiter = c.m_waiter;
			c.m_waiter = null;
			if (waiter != null && !waiter.m_done && waiter.m_waitOn == c && waiter.m_owner && waiter.m_owner.gameObject.activeInHierarchy) Advance(waiter);
		}

		public static void Reset() { s_running.Clear(); }
	}
}
