// Part of the stand-in for the Unity engine (UnityEngine): Instantiate. A game object is cloned
// with its whole hierarchy (the root named name + "(Clone)"), the same components and the values
// of their serialized fields (public or [SerializeField]: numbers, strings, enums, structs,
// object references, arrays and lists of those, [Serializable] classes; a field holding anything
// else keeps the clone's own initial value); references into the cloned hierarchy point to the
// clones. Awake/OnEnable run on the clone when it is in the scene and active. Other objects
// (textures, materials ...) are copied member-wise.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		public static Object Clone(Object original)
		{
			if (!original) { Debug.LogError("The Object you want to instantiate is null."); return null; }
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.MemberwiseCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject clone = CopyTree(src, null, map, sources);
			clone.name = src.name + "(Clone)";
			foreach (Component s in sources) CopyFields(s, (Component)map[s], map);
			if (clone.activeInHierarchy) Lifecycle.HierarchyActivationChanged(clone, true);
			return original is Component ? map[original] : clone;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name, parent, src.m_plain)
			{
				m_activeSelf = src.m_activeSelf, m_fillDepth = src.m_fillDepth
			};
			map[src] = go;
			map[src.transform] = go.transform;
			sources.Add(src.transform);
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = go;
				go.m_components.Add(n);
				if (n is Behaviour b) Engine.behaviours.Add(b);
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in src.transform.m_children) CopyTree(child.gameObject, go.transform, map, sources);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Materializer.InspectorFields(src.GetType()))
				if (TryCopy(f.GetValue(src), f.FieldType, map, 0, out object v)) f.SetValue(dst, v);
		}

		static bool TryCopy(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			if (v == null) return true;
			if (v is Object o) { if (map.TryGetValue(o, out Object m)) result = m; return true; }
			Type t = v.GetType();
			if (t.IsValueType || v is string) return true;
			if (depth > 8 || v is Delegate) return false;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					if (!TryCopy(a.GetValue(i), t.GetElementType(), map, depth + 1, out object e)) return false;
					n.SetValue(e, i);
				}
				result = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					if (!TryCopy(item, t.GetGenericArguments()[0], map, depth + 1, out object e)) return false;
					n.Add(e);
				}
				result = n;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
							&& TryCopy(f.GetValue(v), f.FieldType, map, depth + 1, out object e)) f.SetValue(n, e);
				result = n;
				return true;
			}
			return false;
		}
	}
}
