// Part of the stand-in for the Unity engine (UnityEngine): the base of every engine object, with
// Unity's rule that a destroyed object compares equal to null, and the static helpers
// (Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType).
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		internal Object MemberwiseCopy() { Object o = (Object)MemberwiseClone(); o.m_id = ++s_nextId; return o; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// ---- cloning ----
		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		// ---- destruction ----
		/// <summary>Destroyed at the end of the frame (at the next frame when called between frames).</summary>
		public static void Destroy(Object obj) { if (Alive(obj)) Engine.ScheduleDestroy(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (Alive(go)) go.transform.root.gameObject.m_keepOnLoad = true;
		}

		// ---- search (scene objects only) ----
		/// <summary>The first active and enabled one of the type in the scene, or null.</summary>
		public static Object FindObjectOfType(Type type) { return Engine.FirstOfType(type); }
	}
}
