// Part of the stand-in for the Unity engine (UnityEngine): asset data, what a prefab holds that
// no lookup can materialize (rule 5). One plain JSON format, one file per object name:
//
//   <Resources>/Prefabs/<ObjectName>.json   (applied whenever an engine-made object of that name
//   is made: by Find/FindChild, GameObject.Find, scene building, Resources.Load("Prefabs/..."),
//   rule-3 fills, or as a child listed in another file; Instantiate copies the result)
//
// A file holds one node; every node has the same shape, all keys optional:
//   {
//     "active":   false,                       // made inactive (its scripts sleep until activated)
//     "children": [ { "name": "Grid", ...node... }, ... ],   // made in order (childCount/GetChild)
//     "scripts":  {                            // components added in order, with field values
//       "FrameSubBaccaract": {                 //   class name (script or engine component)
//         "m_speed": 1.5, "m_title": "x", "m_on": true, "m_mode": "Fast",   // number/string/bool/enum
//         "m_offset": [0, 12, 0], "m_tint": [1, 0.5, 0.5, 1],              // vectors, colours, rects
//         "m_board": "Board/Chip",             // reference: path relative to this node ("." = itself,
//         "m_rows": ["Grid/Row0", "Grid/Row1"],//   leading "/" = GameObject.Find); arrays/lists of them
//         "m_tilePrefab": { "asset": "Prefabs/SlotTile" }   // asset reference: Resources.Load(path)
//       }
//     },
//     "animation": {                           // an Animation component with these clips
//       "default": "Show",                     // the clip Play() plays; played on enable when "auto"
//       "auto": true,                          // (default true, as Unity's playAutomatically)
//       "clips": { "Show": { "length": 0.5, "loop": false,
//                  "events": [ { "time": 0.5, "function": "onAnimationEvent", "int": 1 } ] } }
//     }                                        // an event may carry "string", "int" and/or "float";
//   }                                          // the receiver's parameter type picks which one
//
// Fields are set (any visibility, base classes included) or writable properties; a JSON object
// for a plain [Serializable] class field fills a new instance the same way. Values are set
// before the component's Awake; children are made before the node's scripts, so references to
// them resolve to the listed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class AssetData
	{
		static readonly Dictionary<string, JsonElement?> s_cache = new Dictionary<string, JsonElement?>();

		public static void Reset() { s_cache.Clear(); }

		/// <summary>The prefab data of an object name, or null.</summary>
		public static JsonElement? Prefab(string name)
		{
			if (s_cache.TryGetValue(name, out JsonElement? found)) return found;
			JsonElement? data = null;
			string file = Path.Combine(Resources.Directory, "Prefabs", name + ".json");
			if (name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && File.Exists(file))
			{
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
						data = doc.RootElement.Clone();
				}
				catch (Exception e) { Debug.LogError("Prefab data " + file + ": " + e.Message); }
			}
			return s_cache[name] = data;
		}

		static int s_nesting;
		public static void ApplyPrefab(GameObject go)
		{
			JsonElement? data = Prefab(Materializer.BaseName(go.name));
			if (data == null) return;
			if (s_nesting > 32) { Debug.LogError("Prefab data nests too deep at " + go.name); return; }
			s_nesting++;
			try { ApplyNode(go, data.Value); }
			finally { s_nesting--; }
		}

		static void ApplyNode(GameObject go, JsonElement node)
		{
			if (node.ValueKind != JsonValueKind.Object) return;
			if (node.TryGetProperty("active", out JsonElement active) && active.ValueKind == JsonValueKind.False) go.SetActive(false);
			if (node.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray())
				{
					string name = child.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
					GameObject c = Materializer.Make(name, go.transform, go.m_fillDepth);
					ApplyNode(c, child);
				}
			if (node.TryGetProperty("scripts", out JsonElement scripts))
				foreach (JsonProperty s in scripts.EnumerateObject())
				{
					Type t = Materializer.FindType(s.Name);
					if (t == null) { Debug.LogWarning("Prefab data for " + go.name + ": no component class " + s.Name); continue; }
					JsonElement values = s.Value;
					Component existing = go.FindComponent(t);
					if (existing != null && existing.GetType() == t) SetValues(existing, values);
					else Lifecycle.AddComponent(go, t, c => SetValues(c, values));
				}
			if (node.TryGetProperty("animation", out JsonElement anim))
			{
				Animation a = (Animation)go.FindComponent(typeof(Animation));
				if (a != null) a.Load(anim);
				else Lifecycle.AddComponent(go, typeof(Animation), c => ((Animation)c).Load(anim));
			}
		}

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void SetValues(object target, JsonElement values)
		{
			if (values.ValueKind != JsonValueKind.Object) return;
			GameObject holder = (target as Component)?.gameObject;
			foreach (JsonProperty p in values.EnumerateObject())
			{
				bool done = false;
				try
				{
					for (Type t = target.GetType(); t != null && !done; t = t.BaseType)
					{
						FieldInfo f = t.GetField(p.Name, Members);
						if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, holder)); done = true; break; }
						PropertyInfo pi = t.GetProperty(p.Name, Members);
						if (pi != null && pi.CanWrite) { pi.SetValue(target, Convert(p.Value, pi.PropertyType, holder)); done = true; }
					}
					if (!done) Debug.LogWarning("Prefab data: " + target.GetType().Name + " has no field " + p.Name);
				}
				catch (Exception e) { Debug.LogError("Prefab data: " + target.GetType().Name + "." + p.Name + ": " + (e.InnerException ?? e).Message); }
			}
		}

		public static object Convert(JsonElement j, Type t, GameObject holder)
		{
			if (j.ValueKind == JsonValueKind.Null) return Messages.Default(t);
			if (t == typeof(string)) return j.ValueKind == JsonValueKind.String ? j.GetString() : j.GetRawText();
			if (t == typeof(bool)) return j.ValueKind == JsonValueKind.True || j.ValueKind == JsonValueKind.String && j.GetString() == "true";
			if (t.IsEnum) return j.ValueKind == JsonValueKind.String ? Enum.Parse(t, j.GetString(), true) : Enum.ToObject(t, j.GetInt64());
			if (t.IsPrimitive) return System.Convert.ChangeType(j.ValueKind == JsonValueKind.String ? (object)j.GetString() : j.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Rect))
			{
				float[] f = new float[4];
				int n = 0;
				foreach (JsonElement e in j.EnumerateArray()) if (n < 4) f[n++] = e.GetSingle();
				if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
				if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
				if (t == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
				if (t == typeof(Color)) return new Color(f[0], f[1], f[2], n > 3 ? f[3] : 1f);
				if (t == typeof(Rect)) return new Rect(f[0], f[1], f[2], f[3]);
				return n == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]);
			}
			if (typeof(Object).IsAssignableFrom(t)) return Reference(j, t, holder);
			if (t.IsArray)
			{
				List<object> items = new List<object>();
				foreach (JsonElement e in j.EnumerateArray()) items.Add(Convert(e, t.GetElementType(), holder));
				Array a = Array.CreateInstance(t.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in j.EnumerateArray()) list.Add(Convert(e, t.GetGenericArguments()[0], holder));
				return list;
			}
			object o = Activator.CreateInstance(t);
			SetValues(o, j);
			return o;
		}

		static object Reference(JsonElement j, Type t, GameObject holder)
		{
			if (j.ValueKind == JsonValueKind.Object && j.TryGetProperty("asset", out JsonElement asset))
			{
				if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				{
					GameObject template = Resources.Load(asset.GetString(), typeof(GameObject)) as GameObject;
					return t == typeof(GameObject) ? template : (object)template?.GetComponent(t);
				}
				return Resources.Load(asset.GetString(), t);
			}
			string path = j.GetString();
			GameObject go = path == "." ? holder
				: path.StartsWith("/") ? Materializer.FindPath(path, true)
				: Materializer.FindChild(holder.transform, path, true);
			if (t == typeof(GameObject)) return go;
			return go?.GetComponent(t);
		}
	}
}
