// Part of the stand-in for the Unity engine (UnityEngine): legacy animation with clip data (see
// AssetData.cs). Nothing moves; a playing clip runs its length in simulated time and delivers its
// events by name to the scripts of the animation's object at their times (the receiver's
// parameter type picks the event's string, int or float value). A clip that no data describes
// has length 0 and no events: it plays and stops at the next frame. Play() plays the default
// clip from the data (else nothing); the default clip plays on enable when "auto" (default).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public int intParameter;
		public float floatParameter;
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
		public float length { get; set; }
		internal bool loop;
		public void AddEvent(AnimationEvent e) { m_events.Add(e); m_events.Sort((a, b) => a.time.CompareTo(b.time)); }
		internal List<AnimationEvent> EventList { get { return m_events; } }
	}

	public sealed class AnimationState
	{
		internal float m_cursor;   // events after this time are still to come
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip.length; } }
		internal bool Loops { get { return clip.loop && length > 0f; } }
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField] internal List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] internal AnimationClip m_DefaultClip;
		[SerializeField] internal bool m_PlayAutomatically = true;
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		readonly List<string> m_queue = new List<string>();
		static readonly List<Animation> s_active = new List<Animation>();

		public AnimationState this[string name] { get { return State(name); } }
		public AnimationClip GetClip(string name) { return m_Clips.Find(c => c.name == name); }
		void AddClip(AnimationClip clip)
		{
			m_Clips.RemoveAll(x => x.name == clip.name);
			m_Clips.Add(clip);
			m_states.Remove(clip.name);
		}

		AnimationState State(string name)
		{
			if (m_states.TryGetValue(name, out AnimationState s)) return s;
			// An unknown name gets a new zero-length clip with no events in this stub, so the
			// indexer never gives null, unlike Unity, which gives null for a name with no clip.
			AnimationClip c = GetClip(name) ?? new AnimationClip { name = name };
			return m_states[name] = new AnimationState { clip = c, name = name };
		}

		public bool isPlaying { get { foreach (AnimationState s in m_states.Values) if (s.enabled) return true; return false; } }

		public bool Play() { return m_DefaultClip != null && Play(m_DefaultClip.name); }
		public bool Play(string animation)
		{
			foreach (AnimationState other in m_states.Values) if (other.name != animation) { other.enabled = false; other.time = 0f; }
			m_queue.Clear();
			AnimationState s = State(animation);
			s.enabled = true;
			s.time = s.speed < 0f ? s.length : 0f;
			s.m_cursor = s.speed < 0f ? s.length + 1E-4f : -1E-4f;
			if (!s_active.Contains(this)) s_active.Add(this);
			// Play always returns true here, even when no clip has that name (a zero-length
			// placeholder plays and stops at the next tick), unlike Unity, which returns false
			// when there is no clip to play.
			return true;
		}
		/// <summary>Plays the clip after the one playing (no fade: nothing is drawn).</summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			if (isPlaying) m_queue.Add(animation); else Play(animation);
			return State(animation);
		}
		public void Stop() { foreach (AnimationState s in m_states.Values) { s.enabled = false; s.time = 0f; } m_queue.Clear(); }

		internal override void EngineEnable() { if (m_PlayAutomatically && m_DefaultClip != null) Play(); }
		internal override void EngineDisable() { Stop(); }

		// ---- time ----
		internal static void TickAll()
		{
			foreach (Animation a in s_active.ToArray())
			{
				if (a.m_destroyed || !a.isPlaying) { s_active.Remove(a); continue; }
				if (a.gameObject.activeInHierarchy) a.Tick(Engine.deltaTime);
			}
		}
		internal static void ResetAll() { s_active.Clear(); }

		void Tick(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(m_states.Values))
			{
				if (!s.enabled) continue;
				float t = s.time + dt * s.speed;
				if (s.speed >= 0f)
				{
					while (s.Loops && t >= s.length && s.enabled)
					{
						Fire(s, s.length);
						t -= s.length;
						s.m_cursor = -1E-4f;
					}
					if (!s.enabled) continue;
					Fire(s, Mathf.Min(t, s.length));
					s.time = t;
					if (t >= s.length && !s.Loops && s.enabled) Finish(s);
				}
				else
				{
					Fire(s, Mathf.Max(t, 0f));
					s.time = t;
					if (t <= 0f && s.enabled) Finish(s);
				}
			}
		}

		void Finish(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
			if (m_queue.Count > 0 && !isPlaying)
			{
				string next = m_queue[0];
				m_queue.RemoveAt(0);
				List<string> rest = new List<string>(m_queue);
				Play(next);
				m_queue.AddRange(rest);
			}
		}

		// Delivers the events between the state's cursor and time t (either direction).
		void Fire(AnimationState s, float t)
		{
			foreach (AnimationEvent e in s.clip.EventList.ToArray())
			{
				bool due = s.speed >= 0f ? e.time > s.m_cursor && e.time <= t : e.time < s.m_cursor && e.time >= t;
				if (!due) continue;
				Deliver(e, s.clip);
				if (m_destroyed || !s.enabled) break;
			}
			s.m_cursor = t;
		}

		void Deliver(AnimationEvent e, AnimationClip clip)
		{
			bool found = false;
			foreach (Component c in gameObject.m_components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_destroyed) continue;
				foreach (MethodInfo mi in Messages.Methods(c.GetType(), e.functionName))
				{
					ParameterInfo[] ps = mi.GetParameters();
					Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
					object arg = pt == null ? Messages.None
						: pt == typeof(string) ? e.stringParameter
						: pt == typeof(int) ? e.intParameter
						: pt == typeof(float) ? e.floatParameter
						: Messages.Default(pt);
					found = true;
					Messages.Call(c, mi, arg);
					break;
				}
			}
			if (!found) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + clip.name + "' has no receiver! (object " + gameObject.name + ")");
		}

		// ---- data (AssetData.cs) ----
		internal void Load(JsonElement data)
		{
			if (data.TryGetProperty("clips", out JsonElement clips))
				foreach (JsonProperty p in clips.EnumerateObject())
				{
					AnimationClip c = new AnimationClip { name = p.Name };
					if (p.Value.TryGetProperty("length", out JsonElement len)) c.length = len.GetSingle();
					if (p.Value.TryGetProperty("loop", out JsonElement loop) && loop.ValueKind == JsonValueKind.True) c.loop = true;
					if (p.Value.TryGetProperty("events", out JsonElement events))
						foreach (JsonElement e in events.EnumerateArray())
						{
							AnimationEvent ev = new AnimationEvent();
							if (e.TryGetProperty("time", out JsonElement v)) ev.time = v.GetSingle();
							if (e.TryGetProperty("function", out v)) ev.functionName = v.GetString();
							if (e.TryGetProperty("string", out v)) ev.stringParameter = v.GetString();
							if (e.TryGetProperty("int", out v)) ev.intParameter = v.GetInt32();
							if (e.TryGetProperty("float", out v)) ev.floatParameter = v.GetSingle();
							c.AddEvent(ev);
						}
					AddClip(c);
				}
			if (data.TryGetProperty("default", out JsonElement def)) m_DefaultClip = GetClip(def.GetString()) ?? new AnimationClip { name = def.GetString() };
			if (data.TryGetProperty("auto", out JsonElement auto)) m_PlayAutomatically = auto.ValueKind != JsonValueKind.False;
		}
	}
}
