// Part of the stand-in for the Unity engine (UnityEngine): the engine's state and its frame loop
// over simulated time (fixed steps of 1/30 s; nothing sleeps). Order within a step: time
// advances, destroys asked between frames, scene switch of an async load, pending Starts, Update,
// coroutines, animations and next-frame callbacks, LateUpdate, OnGUI, end-of-frame
// coroutines, destroys, a LoadLevel requested during the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Engine
	{
		public const float StepSeconds = 1f / 30f;

		public static float time, deltaTime;
		public static int frameCount;
		public static bool inFrame, pastEndOfFrame;

		public static readonly List<Transform> roots = new List<Transform>();        // scene roots, in order
		public static readonly List<Behaviour> behaviours = new List<Behaviour>();   // every behaviour, in order of creation
		public static readonly List<Behaviour> pendingStart = new List<Behaviour>();
		static readonly List<Object> s_destroys = new List<Object>();
		static List<Action> s_nextFrame = new List<Action>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly List<KeyCode> keysQueued = new List<KeyCode>();

		/// <summary>Runs an action in the next frame (after Update), e.g. a native callback.</summary>
		public static void NextFrame(Action a) { s_nextFrame.Add(a); }

		public static void Step()
		{
			if (Host.Stopped) return;
			inFrame = true; pastEndOfFrame = false;
			frameCount++;
			deltaTime = StepSeconds;
			time += deltaTime;
			keysDown.Clear(); keysDown.UnionWith(keysQueued); keysQueued.Clear();

			ProcessDestroys();
			Scenes.Tick();
			RunStarts();
			foreach (Behaviour b in behaviours.ToArray()) if (b.m_live && b.m_started) Lifecycle.Message(b, Lifecycle.Msg.Update);
			Coroutines.Tick(false);
			Animation.TickAll();
			List<Action> actions = s_nextFrame; s_nextFrame = new List<Action>();
			foreach (Action a in actions) Guard(a);
			foreach (Behaviour b in behaviours.ToArray()) if (b.m_live && b.m_started) Lifecycle.Message(b, Lifecycle.Msg.LateUpdate);
			GUILayout.BeginFrame();
			foreach (Behaviour b in behaviours.ToArray()) if (b.m_live && b.m_started) Lifecycle.Message(b, Lifecycle.Msg.OnGUI);
			GUILayout.EndFrame();
			pastEndOfFrame = true;
			Coroutines.Tick(true);
			ProcessDestroys();
			behaviours.RemoveAll(b => b.m_destroyed);
			Scenes.AfterFrame();
			inFrame = false;
		}

		public static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		static void RunStarts()
		{
			Behaviour[] list = pendingStart.ToArray();
			pendingStart.Clear();
			foreach (Behaviour b in list)
			{
				if (b.m_destroyed || b.m_started || !b.m_live) continue;
				b.m_started = true;
				Lifecycle.Message(b, Lifecycle.Msg.Start);
			}
		}

		// ---- destruction ----
		public static void ScheduleDestroy(Object obj) { s_destroys.Add(obj); }
		static void ProcessDestroys()
		{
			if (s_destroys.Count == 0) return;
			Object[] due = s_destroys.ToArray();
			s_destroys.Clear();
			foreach (Object o in due) if (o) Lifecycle.Destroy(o);
		}

		// ---- queries ----
		/// <summary>Visits the scene's objects depth-first, in order, with whether each is active in the
		/// hierarchy, until visit returns true (then true).</summary>
		public static bool Visit(Func<GameObject, bool, bool> visit)
		{
			foreach (Transform r in roots.ToArray()) if (VisitTree(r, true, visit)) return true;
			return false;
		}
		static bool VisitTree(Transform t, bool parentActive, Func<GameObject, bool, bool> visit)
		{
			bool active = parentActive && t.gameObject.m_activeSelf;
			if (visit(t.gameObject, active)) return true;
			for (int i = 0; i < t.m_children.Count; i++) if (VisitTree(t.m_children[i], active, visit)) return true;
			return false;
		}
		/// <summary>The object and its descendants, depth-first.</summary>
		public static List<GameObject> Subtree(GameObject go, List<GameObject> list = null)
		{
			list = list ?? new List<GameObject>();
			list.Add(go);
			foreach (Transform c in go.transform.m_children) Subtree(c.gameObject, list);
			return list;
		}
		/// <summary>The first active and enabled component (or game object) of the type in the scene, or null.</summary>
		public static Object FirstOfType(Type type)
		{
			Object found = null;
			Visit((go, active) =>
			{
				if (!active) return false;
				if (type == typeof(GameObject) || type == typeof(Object)) found = go;
				foreach (Component c in go.m_components)
					if (found == null && type.IsInstanceOfType(c) && !c.m_destroyed && (!(c is Behaviour b) || b.m_Enabled)) found = c;
				return found != null;
			});
			return found;
		}

		/// <summary>Everything back to the start: every object destroyed, time 0, queues empty.</summary>
		public static void Reset()
		{
			foreach (Transform r in roots.ToArray()) Lifecycle.Destroy(r.gameObject, true);
			Resources.Reset();
			roots.Clear(); behaviours.Clear(); pendingStart.Clear(); s_destroys.Clear(); s_nextFrame.Clear();
			keysDown.Clear(); keysQueued.Clear();
			Coroutines.Reset(); Animation.ResetAll(); Scenes.Reset(); GUILayout.BeginFrame(); GUILayout.EndFrame();
			time = deltaTime = 0f; frameCount = 0;
			inFrame = pastEndOfFrame = false;
		}
	}
}
