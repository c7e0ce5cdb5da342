// Part of the stand-in for the Unity engine (UnityEngine): the game object, a named node of the
// scene holding components. Objects that the code makes with `new GameObject` are "plain";
// objects that the engine makes for what scenes and prefabs would hold are "materialized" and
// answer GetComponent by adding the component (see Materializer.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_plain;        // made by the code with `new GameObject`
		internal bool m_template;     // root of a prefab asset (Resources.Load): not in the scene
		internal bool m_keepOnLoad;   // DontDestroyOnLoad
		internal int m_fillDepth;     // how many inspector-field fills (rule 3) led to this object
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null, true) { }
		internal GameObject(string name, Transform parent, bool plain)
		{
			this.name = name;
			m_plain = plain;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (parent != null) m_transform.AttachTo(parent, -1);
			else Engine.roots.Add(m_transform);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		// ---- activation ----
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && !m_template && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			if (before != activeInHierarchy) Lifecycle.HierarchyActivationChanged(this, !before);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Lifecycle.AddComponent(this, type, null); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		/// <summary>
		/// When no live component matches, this stub calls Materializer.Supply, unlike Unity, whose
		/// GetComponent returns null.
		/// </summary>
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			return c != null ? c : Materializer.Supply(this, type);
		}
		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Convert<T>(GetComponents(typeof(T))); }
		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return Convert<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Convert<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			// Only each visited object's own active flag is checked here, so calling this on an
			// active child of an inactive parent still collects its components; Unity skips
			// objects that are not active in the hierarchy.
			if (!includeInactive && !go.m_activeSelf) return;
			list.AddRange(go.GetComponents(type));
			foreach (Transform c in go.m_transform.m_children) Collect(c.gameObject, type, includeInactive, list);
		}
		static T[] Convert<T>(Component[] cs) { T[] r = new T[cs.Length]; for (int i = 0; i < cs.Length; i++) r[i] = (T)(object)cs[i]; return r; }

		// ---- messages ----
		public void SendMessage(string methodName) { Messages.Send(this, methodName, Messages.None, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, Messages.None, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options); }
		public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, Messages.None, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Messages.Broadcast(this, methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Broadcast(this, methodName, Messages.None, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Broadcast(this, methodName, parameter, options); }
		public void SendMessageUpwards(string methodName) { Messages.Upwards(this, methodName, Messages.None, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { Messages.Upwards(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Upwards(this, methodName, Messages.None, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Upwards(this, methodName, value, options); }

		// ---- search ----
		/// <summary>The object at the path (absolute with a leading '/'); made, with its missing parents, when absent.</summary>
		public static GameObject Find(string name) { return Materializer.FindPath(name, true); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
