// Part of the stand-in for the Unity engine (UnityEngine): Component (a part of a game object)
// and Behaviour (a component that can be enabled, with the OnEnable/OnDisable lifecycle).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject?.transform; } }
		public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		internal bool m_awoken;      // Awake has run
		internal bool m_live;        // OnEnable has run and OnDisable not since
		internal bool m_started;     // Start has run

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_gameObject != null && m_awoken && m_gameObject.activeInHierarchy)
				{
					if (value) Lifecycle.Enable(this); else Lifecycle.Disable(this);
				}
			}
		}

		// Engine behaviours (Animation, AudioSource, ...) hook the lifecycle here; scripts use messages.
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
	}
}
