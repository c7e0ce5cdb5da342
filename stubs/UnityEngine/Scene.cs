// Part of the stand-in for the Unity engine (UnityEngine): scenes. A scene is what the host
// registers (Host.RegisterScene): its root object (named rootName, holding rootClass) and a few
// (path, type) objects, path under the root or absolute with a leading '/'; nothing more.
// Loading destroys every object not kept by DontDestroyOnLoad and builds the new scene.
// LoadLevel switches at the end of the current frame (at once when called outside a frame);
// LoadLevelAsync's progress goes to 0.9 over a few frames, stays there while
// allowSceneActivation is false, then the switch happens at the next frame and isDone is true.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string m_scene;
		internal float m_progress;
		internal bool m_done;

		public bool isDone { get { return m_done; } }
		public float progress { get { return m_progress; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	internal static class Scenes
	{
		sealed class Registration { public string rootName; public Type rootClass; public (string path, Type type)[] objects; }
		static readonly Dictionary<string, Registration> s_registered = new Dictionary<string, Registration>();
		static readonly List<AsyncOperation> s_loading = new List<AsyncOperation>();
		static string s_pending;

		public static void Register(string scene, string rootName, Type rootClass, (string path, Type type)[] objects)
		{
			s_registered[scene] = new Registration { rootName = rootName, rootClass = rootClass, objects = objects ?? new (string, Type)[0] };
		}

		public static void Request(string scene)
		{
			if (Engine.inFrame) s_pending = scene; else Switch(scene);
		}

		public static AsyncOperation RequestAsync(string scene)
		{
			AsyncOperation op = new AsyncOperation { m_scene = scene };
			s_loading.Add(op);
			return op;
		}

		// Start of a frame: async loads advance; one that is ready switches now.
		public static void Tick()
		{
			foreach (AsyncOperation op in s_loading.ToArray())
			{
				if (op.m_progress >= 0.9f && op.allowSceneActivation)
				{
					s_loading.Remove(op);
					Switch(op.m_scene);
					op.m_progress = 1f;
					op.m_done = true;
				}
				else op.m_progress = Mathf.Min(0.9f, op.m_progress + 0.3f);
			}
		}

		// End of a frame: a LoadLevel asked during it.
		public static void AfterFrame()
		{
			if (s_pending == null) return;
			string scene = s_pending;
			s_pending = null;
			Switch(scene);
		}

		public static void Switch(string scene)
		{
			if (!s_registered.TryGetValue(scene, out Registration reg) || reg.rootClass == null)
			{
				string reason = reg == null ? "scene '" + scene + "' is not registered" : "scene '" + scene + "' has no root class in this source";
				Debug.LogError("LoadLevel: " + reason + "; stopping.");
				Host.Stop(reason);
				return;
			}
			foreach (Transform r in Engine.roots.ToArray()) if (!r.gameObject.m_keepOnLoad) Lifecycle.Destroy(r.gameObject);
			GameObject root = Materializer.FindPath("/" + reg.rootName, true);
			List<GameObject> objects = new List<GameObject>();
			foreach ((string path, Type type) in reg.objects)
				objects.Add(path.StartsWith("/") ? Materializer.FindPath(path, true) : Materializer.FindChild(root.transform, path, true));
			if (root.FindComponent(reg.rootClass) == null) root.AddComponent(reg.rootClass);
			for (int i = 0; i < objects.Count; i++)
				if (objects[i].FindComponent(reg.objects[i].type) == null) objects[i].AddComponent(reg.objects[i].type);
		}

		public static void Reset()
		{
			s_loading.Clear();
			s_pending = null;
		}
	}
}
