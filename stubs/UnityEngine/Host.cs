// Part of the stand-in for the Unity engine (UnityEngine): the host API. A host (the player, the
// tests) registers the scenes, loads one and drives the frame loop; it presses keys, pauses the
// app, calls handlers as a tap would, and reads what the game logged, opened and drew.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>A scene: its root object (named rootName, holding rootClass; null = no root class in this
		/// source) and the objects holding scripts that no code makes (path under the root, or absolute with '/').</summary>
		public static void RegisterScene(string scene, string rootName, Type rootClass, params (string path, Type type)[] objects)
		{
			Scenes.Register(scene, rootName, rootClass, objects);
		}

		/// <summary>Destroys every object, time back to 0, key queue cleared, PlayerPrefs and the device id
		/// reloaded from GAME_DATA_DIR (registered scenes are kept).</summary>
		public static void Reset()
		{
			Engine.Reset();
			Stopped = false;
			StopReason = null;
			OpenedUrls.Clear();
			GuiLines.Clear();
			Locale = Environment.GetEnvironmentVariable("GAME_LOCALE") ?? "US";
			Language = Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? "en";
			Device.Reset();
			Screen.Reset();
			Billing.Reset();
		}

		/// <summary>Application.LoadLevel: at once when called between frames.</summary>
		public static void LoadScene(string name) { Scenes.Request(name); }

		public static void Step() { Engine.Step(); }
		public static void Run(float seconds)
		{
			int steps = (int)Math.Ceiling(seconds / Engine.StepSeconds - 1E-3);
			for (int i = 0; i < steps && !Stopped; i++) Engine.Step();
		}
		/// <summary>Steps until done() holds (checked before each step); false when maxSeconds pass first or the host stops.</summary>
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			float end = Engine.time + maxSeconds;
			while (true)
			{
				if (done()) return true;
				if (Stopped || Engine.time >= end - 1E-4f) return false;
				Engine.Step();
			}
		}

		/// <summary>The key is down during the next frame.</summary>
		public static void PressKey(KeyCode key) { Engine.keysQueued.Add(key); }

		/// <summary>OnApplicationPause(paused) then OnApplicationFocus(!paused) to every script.</summary>
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in Engine.behaviours.ToArray()) if (!b.m_destroyed && b.gameObject.activeInHierarchy) Lifecycle.Message(b, Lifecycle.Msg.OnApplicationPause, paused);
			foreach (Behaviour b in Engine.behaviours.ToArray()) if (!b.m_destroyed && b.gameObject.activeInHierarchy) Lifecycle.Message(b, Lifecycle.Msg.OnApplicationFocus, !paused);
		}

		public static bool Stopped { get; private set; }
		public static string StopReason { get; private set; }
		internal static void Stop(string reason) { Stopped = true; StopReason = reason; }

		/// <summary>Each Debug.Log* line (also printed to stdout).</summary>
		public static event Action<string> Logged;
		internal static void RaiseLogged(string line) { Logged?.Invoke(line); }

		/// <summary>The object at the path (as GameObject.Find) or null; never makes anything.</summary>
		public static GameObject Find(string path) { return Materializer.FindPath(path, false); }

		/// <summary>The scene's root objects, in order.</summary>
		public static GameObject[] Roots { get { return Engine.roots.ConvertAll(t => t.gameObject).ToArray(); } }

		/// <summary>Finds the object as GameObject.Find does and invokes the method (any visibility, arguments
		/// matched by count and type) on the first component that has it; returns its result.</summary>
		public static object Call(string path, string method, params object[] args)
		{
			args = args ?? new object[0];
			GameObject go = GameObject.Find(path);
			foreach (Component c in go.m_components.ToArray())
			{
				for (Type t = c.GetType(); t != null && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (mi.Name != method) continue;
						ParameterInfo[] ps = mi.GetParameters();
						if (ps.Length != args.Length) continue;
						bool ok = true;
						for (int i = 0; i < ps.Length && ok; i++) ok = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
						if (ok) return Invoke(c, mi, args);
					}
			}
			throw new MissingMethodException("no component of '" + path + "' has " + method + " taking " + args.Length + " argument(s)");
		}
		static object Invoke(Component c, MethodInfo mi, object[] args)
		{
			try
			{
				object r = mi.Invoke(c, args);
				if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		/// <summary>A scene object named after the script, holding it with the inspector values that a scene
		/// serializes (field=value text: a number, a bool, numbers split by ',' for a vector, else a string),
		/// set before its Awake.</summary>
		public static Component AddSceneObject(string className, IDictionary<string, string> values)
		{
			Type t = Materializer.FindType(className) ?? throw new TypeLoadException("no script " + className);
			var json = new Dictionary<string, object>();
			foreach (KeyValuePair<string, string> kv in values)
			{
				string[] parts = kv.Value.Split(',');
				double[] nums = Array.ConvertAll(parts, x => double.TryParse(x, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : double.NaN);
				if (Array.TrueForAll(nums, d => !double.IsNaN(d))) json[kv.Key] = parts.Length > 1 ? (object)nums : nums[0];
				else if (kv.Value == "true" || kv.Value == "false") json[kv.Key] = kv.Value == "true";
				else json[kv.Key] = kv.Value;
			}
			System.Text.Json.JsonElement v = System.Text.Json.JsonSerializer.SerializeToElement(json);
			return Lifecycle.AddComponent(Materializer.Make(className, null, 0), t, c => AssetData.SetValues(c, v));
		}

		/// <summary>Application.OpenURL calls.</summary>
		public static List<string> OpenedUrls { get; } = new List<string>();
		/// <summary>What OnGUI drew (GUILayout) in the last frame, one line per label/button/row.</summary>
		public static List<string> GuiLines { get; } = new List<string>();

		/// <summary>The device's country (getLocale) and language (getLocaleInfo).</summary>
		public static string Locale { get; set; } = Environment.GetEnvironmentVariable("GAME_LOCALE") ?? "US";
		public static string Language { get; set; } = Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? "en";
	}
}
