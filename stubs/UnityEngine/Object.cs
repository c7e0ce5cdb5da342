// Part of the stand-in for the Unity engine (UnityEngine): the base of every engine object, with
// Unity's rule that a destroyed object compares equal to null, and the static helpers
// (Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public int GetInstanceID() { return m_id; }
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
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, default, default); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, default, default); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, default, default); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation, true); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation, true); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		// ---- destruction ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) Engine.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (Alive(go)) go.transform.root.gameObject.m_keepOnLoad = true;
		}

		// ---- search (scene objects only) ----
		public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }
		public static Object FindObjectOfType(Type type, bool includeInactive)
		{
			List<Object> found = Engine.SceneObjectsOfType(type, includeInactive, true);
			return found.Count > 0 ? found[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.SceneObjectsOfType(type, false, false).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.SceneObjectsOfType(typeof(T), false, false).ConvertAll(o => (T)o).ToArray(); }
	}
}
