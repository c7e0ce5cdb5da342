// Part of the stand-in for the Unity engine (UnityEngine): the lifecycle of components: adding
// (Awake, OnEnable, then Start before the first Update), activation and deactivation of
// objects, enabling of behaviours and destruction (OnDisable, OnDestroy). Awake runs once, only
// while the object is active in the hierarchy and in the scene (prefab assets stay asleep).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		public enum Msg { Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationPause, OnApplicationFocus, OnApplicationQuit, Count }

		static readonly Dictionary<Type, MethodInfo[]> s_messages = new Dictionary<Type, MethodInfo[]>();

		/// <summary>Calls a Unity message on a script if its class has it (any visibility).</summary>
		public static void Message(Behaviour b, Msg msg, object arg = null)
		{
			if (!(b is MonoBehaviour mb)) return;
			Type t = b.GetType();
			if (!s_messages.TryGetValue(t, out MethodInfo[] table))
			{
				table = new MethodInfo[(int)Msg.Count];
				for (int i = 0; i < table.Length; i++)
				{
					string name = ((Msg)i).ToString();
					bool withArg = (Msg)i == Msg.OnApplicationPause || (Msg)i == Msg.OnApplicationFocus;
					table[i] = Messages.Pick(t, name, withArg ? (object)true : Messages.None);
				}
				s_messages[t] = table;
			}
			MethodInfo mi = table[(int)msg];
			if (mi != null) Messages.Call(mb, mi, arg ?? Messages.None);
		}

		public static Component AddComponent(GameObject go, Type type, Action<Component> init)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: " + (type == null ? "unknown type" : "'" + type.Name + "' is not a concrete component") + " (on " + go.name + ")");
				return null;
			}
			if (type == typeof(Transform)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (init != null) init(c);
			if (!go.m_plain) Materializer.FillFields(c);
			if (c is Behaviour b)
			{
				Engine.behaviours.Add(b);
				if (go.activeInHierarchy) Activate(b);
			}
			return c;
		}

		public static void Activate(Behaviour b)
		{
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				b.EngineAwake();
				Message(b, Msg.Awake);
				if (b.m_destroyed || !b.gameObject.activeInHierarchy) return;
			}
			if (b.m_Enabled && !b.m_live) Enable(b);
		}
		public static void Enable(Behaviour b)
		{
			b.m_live = true;
			if (!b.m_started) Engine.pendingStart.Add(b);
			b.EngineEnable();
			Message(b, Msg.OnEnable);
		}
		public static void Disable(Behaviour b)
		{
			if (!b.m_live) return;
			b.m_live = false;
			Message(b, Msg.OnDisable);
			b.EngineDisable();
		}

		/// <summary>The object (and the part of its subtree that follows it) became active or inactive in the hierarchy.</summary>
		public static void HierarchyActivationChanged(GameObject go, bool nowActive, bool top = true)
		{
			if (go.m_destroyed || !top && !go.m_activeSelf) return;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is Behaviour b) || c.m_destroyed) continue;
				if (nowActive) { if (go.activeInHierarchy) Activate(b); }
				else { Disable(b); if (b is MonoBehaviour mb) Coroutines.Stop(mb, x => true); }
			}
			foreach (Transform child in go.transform.m_children.ToArray()) HierarchyActivationChanged(child.gameObject, nowActive, false);
		}

		/// <summary>Destroys now: OnDisable then OnDestroy on the subtree; quiet skips the messages (Host.Reset).</summary>
		public static void Destroy(Object obj, bool quiet = false)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = Engine.Subtree(go);
				if (!quiet)
				{
					foreach (GameObject g in tree) foreach (Component c in g.m_components.ToArray()) if (c is Behaviour b) Disable(b);
					foreach (GameObject g in tree) foreach (Component c in g.m_components.ToArray()) if (c is Behaviour b && b.m_awoken && !c.m_destroyed) Message(b, Msg.OnDestroy);
				}
				go.transform.Detach();
				foreach (GameObject g in tree)
				{
					g.m_destroyed = true;
					foreach (Component c in g.m_components) { c.m_destroyed = true; if (c is Behaviour b) b.m_live = false; }
				}
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted; destroy the game object instead.");
			}
			else if (obj is Component comp)
			{
				if (comp is Behaviour b && !quiet)
				{
					Disable(b);
					if (b.m_awoken) Message(b, Msg.OnDestroy);
				}
				comp.m_destroyed = true;
				if (comp is Behaviour b2) b2.m_live = false;
				comp.gameObject?.m_components.Remove(comp);
			}
			else obj.m_destroyed = true;
		}
	}
}
