// Part of the stand-in for the Unity engine (UnityEngine): what scenes and prefabs would hold is
// made on first lookup (scenes and prefabs are not written):
//  1. Transform.Find/FindChild(path) and GameObject.Find(path) return the object when it exists,
//     else make it (and its missing parents) active; a made object gets its prefab data
//     (AssetData.cs) by name.
//  2. GetComponent(T) on an object that the code did not make itself with `new GameObject`
//     returns the component there, else adds a T (Awake runs) when T is concrete; when T is
//     abstract (or Component/Behaviour/MonoBehaviour), the concrete subclass named like the object.
//  3. When a component is added to such an object, each null inspector field (public or
//     [SerializeField], not [NonSerialized]/[HideInInspector]) of type GameObject, Transform or a
//     component that no method of the code stores into is filled with the child named after the field (its component by rule 2).
//     Cycles of types are cut by depth: an object made by such a fill counts one more than its
//     parent, and fields are filled only on objects of depth < 3 (objects made by Find, scenes
//     and prefab loads are depth 0). Arrays and lists stay empty unless prefab data lists them.
// GameObject.Find returns an inactive object of the path when no active one exists.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
	internal static class Materializer
	{
		public const int MaxFillDepth = 3;

		/// <summary>A new engine-made object under the parent (a scene root when null), with its prefab data.</summary>
		public static GameObject Make(string name, Transform parent, int fillDepth)
		{
			GameObject go = new GameObject(name, parent, false) { m_fillDepth = fillDepth };
			AssetData.ApplyPrefab(go);
			return go;
		}

		// ---- rule 1 ----
		public static GameObject FindChild(Transform from, string path, bool create, int fillDepth = 0)
		{
			Transform cur = from;
			if (string.IsNullOrEmpty(path)) return from.gameObject;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in cur.m_children) if (c.gameObject.name == part && !c.m_destroyed) { next = c; break; }
				if (next == null)
				{
					if (!create) return null;
					next = Make(part, cur, fillDepth).transform;
				}
				cur = next;
			}
			return cur.gameObject;
		}

		/// <summary>GameObject.Find: a path from a scene root (leading '/') or matching anywhere; made when absent and create.</summary>
		public static GameObject FindPath(string path, bool create)
		{
			if (string.IsNullOrEmpty(path)) return null;
			bool absolute = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			for (int k = parts.Length; k >= 1; k--)
			{
				GameObject found = Match(parts, k, absolute);
				if (found == null) continue;
				if (k == parts.Length) return found;
				return create ? FindChild(found.transform, string.Join("/", parts, k, parts.Length - k), true) : null;
			}
			if (!create) return null;
			GameObject root = Make(parts[0], null, 0);
			return parts.Length == 1 ? root : FindChild(root.transform, string.Join("/", parts, 1, parts.Length - 1), true);
		}

		// The scene object whose name and parents' names are parts[0..k), preferring active ones.
		static GameObject Match(string[] parts, int k, bool absolute)
		{
			GameObject inactive = null, found = null;
			Engine.Visit((go, active) =>
			{
				if (go.name != parts[k - 1] || go.m_destroyed) return false;
				Transform t = go.transform;
				for (int i = k - 2; i >= 0; i--)
				{
					t = t.m_parent;
					if (t == null || t.gameObject.name != parts[i]) return false;
				}
				if (absolute && t.m_parent != null) return false;
				if (active) { found = go; return true; }
				if (inactive == null) inactive = go;
				return false;
			});
			return found ?? inactive;
		}

		// ---- rule 2 ----
		public static Component Supply(GameObject go, Type type)
		{
			if (go == null || go.m_plain || !typeof(Component).IsAssignableFrom(type)) return null;
			if (type == typeof(Transform)) return go.transform;
			Type t = type;
			if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
			{
				t = SubclassNamed(type, BaseName(go.name));
				if (t == null) return null;
			}
			return Lifecycle.AddComponent(go, t, null);
		}

		public static string BaseName(string name)
		{
			while (name.EndsWith("(Clone)")) name = name.Substring(0, name.Length - 7).TrimEnd();
			return name;
		}

		// ---- rule 3 ----
		public static void FillFields(Component c)
		{
			GameObject go = c.gameObject;
			if (go.m_fillDepth >= MaxFillDepth || !(c is MonoBehaviour)) return;
			foreach (FieldInfo f in InspectorFields(c.GetType()))
			{
				Type ft = f.FieldType;
				if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
				if (f.GetValue(c) is Object current && current) continue;
				if (CodeAssigned(f)) continue;
				GameObject child = FindChild(go.transform, f.Name, true, go.m_fillDepth + 1);
				object value = ft == typeof(GameObject) ? child : (object)child.GetComponent(ft);
				if (value != null) f.SetValue(c, value);
			}
		}

		// A field that some method (not a constructor: those hold field initializers) stores into is
		// the code's own, not the inspector's; found once per assembly by walking the IL for stfld.
		static readonly Dictionary<Assembly, HashSet<FieldInfo>> s_assigned = new Dictionary<Assembly, HashSet<FieldInfo>>();
		static Dictionary<short, OpCode> s_opcodes;

		static bool CodeAssigned(FieldInfo f)
		{
			Assembly asm = f.DeclaringType.Assembly;
			if (!s_assigned.TryGetValue(asm, out HashSet<FieldInfo> set)) s_assigned[asm] = set = StoredFields(asm);
			return set.Contains(f);
		}

		static HashSet<FieldInfo> StoredFields(Assembly asm)
		{
			if (s_opcodes == null)
			{
				s_opcodes = new Dictionary<short, OpCode>();
				foreach (FieldInfo op in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
					if (op.GetValue(null) is OpCode code) s_opcodes[code.Value] = code;
			}
			HashSet<FieldInfo> set = new HashSet<FieldInfo>();
			Type[] types;
			try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
			foreach (Type t in types)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					byte[] il = m.GetMethodBody()?.GetILAsByteArray();
					if (il == null) continue;
					for (int i = 0; i < il.Length;)
					{
						short value = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
						if (!s_opcodes.TryGetValue(value, out OpCode code)) break;
						i += code.Size;
						if (code.Value == OpCodes.Stfld.Value)
						{
							try { if (m.Module.ResolveField(BitConverter.ToInt32(il, i), t.IsGenericType ? t.GetGenericArguments() : null, null) is FieldInfo fi) set.Add(fi); }
							catch (ArgumentException) { }
						}
						switch (code.OperandType)
						{
							case OperandType.InlineNone: break;
							case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: i += 1; break;
							case OperandType.InlineVar: i += 2; break;
							case OperandType.InlineI8: case OperandType.InlineR: i += 8; break;
							case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
							default: i += 4; break;
						}
					}
				}
			return set;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		/// <summary>The fields that Unity serializes (and the inspector shows), base classes included.</summary>
		public static FieldInfo[] InspectorFields(Type type)
		{
			if (s_fields.TryGetValue(type, out FieldInfo[] found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			return s_fields[type] = list.ToArray();
		}

		// ---- types by name, over all loaded assemblies ----
		static Dictionary<string, List<Type>> s_types;
		static int s_assemblyCount;

		static Dictionary<string, List<Type>> Types()
		{
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			if (s_types != null && asms.Length == s_assemblyCount) return s_types;
			s_assemblyCount = asms.Length;
			s_types = new Dictionary<string, List<Type>>();
			foreach (Assembly a in asms)
			{
				string n = a.GetName().Name;
				if (n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard" || a.IsDynamic) continue;
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
				foreach (Type t in types)
				{
					if (!typeof(Component).IsAssignableFrom(t)) continue;
					if (!s_types.TryGetValue(t.Name, out List<Type> l)) s_types[t.Name] = l = new List<Type>();
					l.Add(t);
				}
			}
			return s_types;
		}

		public static Type SubclassNamed(Type baseType, string name)
		{
			if (Types().TryGetValue(name, out List<Type> l))
				foreach (Type t in l) if (!t.IsAbstract && baseType.IsAssignableFrom(t)) return t;
			return null;
		}

		/// <summary>A component class by its name (or full name).</summary>
		public static Type FindType(string name)
		{
			int dot = name.LastIndexOf('.');
			string shortName = dot >= 0 ? name.Substring(dot + 1) : name;
			if (Types().TryGetValue(shortName, out List<Type> l))
				foreach (Type t in l) if (t.Name == name || t.FullName == name) return t;
			return null;
		}
	}
}
