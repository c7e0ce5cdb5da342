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
		public GameObject(string name, params Type[] components) : this(name, null, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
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
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool CompareTag(string t) { return tag == t; }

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
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform c in m_transform.m_children.ToArray()) c.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}
		internal bool IsLive { get { return !m_transform.root.gameObject.m_template; } }

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Lifecycle.AddComponent(this, type, null); }
		public Component AddComponent(string className) { return AddComponent(Materializer.FindType(className)); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			return c != null ? c : Materializer.Supply(this, type);
		}
		public Component GetComponent(string type) { Type t = Materializer.FindType(type); return t == null ? null : GetComponent(t); }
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
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(type, includeInactive);
			return all.Length > 0 ? all[0] : Materializer.Supply(this, type);
		}
		public T[] GetComponentsInChildren<T>() { return Convert<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Convert<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.m_activeSelf) return;
			list.AddRange(go.GetComponents(type));
			foreach (Transform c in go.m_transform.m_children) Collect(c.gameObject, type, includeInactive, list);
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				Component c = t.gameObject.FindComponent(type);
				if (c != null) return c;
			}
			return Materializer.Supply(this, type);
		}
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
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
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject found = null;
			Engine.Visit((go, active) => active && go.tag == tag && (found = go) != null);
			return found;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			Engine.Visit((go, active) => { if (active && go.tag == tag) list.Add(go); return false; });
			return list.ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
