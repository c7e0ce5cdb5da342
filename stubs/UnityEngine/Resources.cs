// Part of the stand-in for the Unity engine (UnityEngine): Resources.Load. The Resources folder
// is the "Resources" folder beside the game assembly (the build copies src/Resources there). A path names `<dir>/<path>.<any extension>`.
//  - "Prefabs/<Name>" (or any path asked as a GameObject / component type): a prefab template, an
//    engine-made object named <Name> with its prefab data (AssetData.cs), not in the scene (its
//    scripts sleep); Instantiate clones it into the scene.
//  - a path with a file: a TextAsset of that file (asked as TextAsset, or untyped unless the file
//    is an image or a sound).
//  - a text path with no file: null. Textures, materials and sounds are blank
//    placeholders (a 2x2 Texture2D, an AudioClip of length 0); an untyped path with no file is a
//    sound when it names one (sound/bgm/sfx/audio in the path), else a texture.
// The same path gives the same object each time (until Host.Reset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		static string s_dir;

		internal static string Directory
		{
			get
			{
				if (s_dir != null) return s_dir;
				string baseDir = AppContext.BaseDirectory;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if (a.GetName().Name == "Game" && !string.IsNullOrEmpty(a.Location)) baseDir = Path.GetDirectoryName(a.Location);
				return s_dir = Path.Combine(baseDir, "Resources");
			}
		}

		internal static void Reset()
		{
			foreach (Object o in s_loaded.Values)
				if (o is GameObject go) { foreach (GameObject g in Engine.Subtree(go)) Lifecycle.Destroy(g, true); }
				else if (o != null) o.m_destroyed = true;
			s_loaded.Clear();
			s_dir = null;
			AssetData.Reset();
		}

		/// <summary>The file for a Resources path, or null.</summary>
		internal static string FileFor(string path)
		{
			string full = Path.Combine(Directory, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!System.IO.Directory.Exists(dir)) return null;
			foreach (string f in System.IO.Directory.GetFiles(dir, name + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string key = type.FullName + ":" + path;
			if (s_loaded.TryGetValue(key, out Object o) && o) return o;
			o = Make(path, type);
			if (o != null) s_loaded[key] = o;
			return o;
		}

		static Object Make(string path, Type type)
		{
			string name = Path.GetFileName(path);
			bool prefabPath = path.StartsWith("Prefabs/", StringComparison.OrdinalIgnoreCase);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object) && prefabPath)
			{
				GameObject template = Template(path, name);
				return type == typeof(GameObject) || type == typeof(Object) ? template : template.GetComponent(type);
			}
			string file = FileFor(path);
			string ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
			bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg", sound = ext == ".wav" || ext == ".mp3" || ext == ".ogg";
			if (file != null && (type == typeof(Object) && !image && !sound || type == typeof(TextAsset)))
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			if (type == typeof(TextAsset)) return null;
			if (type == typeof(AudioClip) || type == typeof(Object) && (sound || file == null && IsSound(path))) return new AudioClip { name = name };
			if (type == typeof(Material)) return new Material { name = name };
			if (type == typeof(Object) || typeof(Texture).IsAssignableFrom(type))
			{
				Texture2D tex = new Texture2D(2, 2) { name = name };
				if (image) tex.LoadImage(File.ReadAllBytes(file));
				return tex;
			}
			return null;
		}

		static bool IsSound(string path)
		{
			string p = path.ToLowerInvariant();
			return p.Contains("sound") || p.Contains("bgm") || p.Contains("sfx") || p.Contains("audio");
		}

		static GameObject Template(string path, string name)
		{
			string key = "prefab:" + path;
			if (s_loaded.TryGetValue(key, out Object o) && o) return (GameObject)o;
			GameObject go = new GameObject(name, null, false);
			go.transform.Detach();
			go.m_template = true;
			s_loaded[key] = go;
			AssetData.ApplyPrefab(go);
			return go;
		}
	}
}
