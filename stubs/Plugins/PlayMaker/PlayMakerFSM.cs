// Stand-in for the state-machine plug-in that src reaches as PlayMakerFSM and HutongGames.PlayMaker.Fsm; a plain
// stand-in that runs a state machine from a data file instead of a prefab's graph.
// Data file: src/Resources/Fsm/<name of the FSM's GameObject, "(Clone)" left out>.json, plain JSON:
//   {"states":[
//     {"name":"BuyTicket", "transitions":{"FINISHED":"Play"}},
//     {"name":"Play", "actions":[
//        {"call":"InitBall"},                                  a method by name on the object's scripts (as SendMessage)
//        {"call":"StartAnimation", "args":["ready", 0.5]},     with arguments; an IEnumerator result runs as a coroutine
//        {"call":"AutoMark", "args":["$m_iCurBallIndex"]},     "$name": the value of that field or property of the scripts
//        {"wait":1.5},                                         simulated seconds
//        {"activate":"1_GamePlay", "active":true},             a child (path from the object) set active or inactive
//        {"event":"End", "if":["$m_iRemainBingoCount", "<=", 0]},  sends the event when the comparison holds
//        {"event":"FINISHED"}],                                    (operators < <= > >= == !=; numbers or "$name")
//      "transitions":{"FINISHED":"Play", "End":"AddBallPopup"}}]}
// The first state is the start state, entered at Start, and again on enable after a disable (the component resets on
// disable, as the plug-in does by default). Entering a state runs its actions in order over simulated
// time. An event that the active state has a transition for moves to that state at once: the old state's remaining
// actions are dropped and the new state's begin (a transition to the same state runs its actions again). Events
// without a transition in the active state are ignored.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using LitJson;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	HutongGames.PlayMaker.Fsm m_fsm;

	public HutongGames.PlayMaker.Fsm Fsm
	{
		get
		{
			if (m_fsm == null || m_fsm.Owner != this) m_fsm = new HutongGames.PlayMaker.Fsm(this);
			return m_fsm;
		}
	}

	void Start() { Fsm.Begin(); }
	void OnEnable() { if (m_fsm != null) m_fsm.Begin(); }
	void OnDisable() { if (m_fsm != null) m_fsm.Reset(); }
}

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal readonly PlayMakerFSM Owner;
		readonly JsonData m_states;
		JsonData m_active;
		int m_entries;

		internal Fsm(PlayMakerFSM owner)
		{
			Owner = owner;
			string name = owner.gameObject.name.Replace("(Clone)", "");
			var data = Resources.Load("Fsm/" + name) as TextAsset;
			if (data == null) Debug.LogError("PlayMakerFSM: no state machine data Fsm/" + name);
			else m_states = JsonMapper.ToObject(data.text)["states"];
		}

		public string ActiveStateName { get { return m_active == null ? "" : (string)m_active["name"]; } }

		internal void Begin()
		{
			if (m_active == null && m_states != null && m_states.Count > 0) Enter(m_states[0]);
		}

		internal void Reset() { m_active = null; m_entries++; }

		public void Event(string name)
		{
			if (m_active == null || !m_active.Keys.Contains("transitions") || !m_active["transitions"].Keys.Contains(name)) return;
			string next = (string)m_active["transitions"][name];
			for (int i = 0; i < m_states.Count; i++)
				if ((string)m_states[i]["name"] == next) { Enter(m_states[i]); return; }
			Debug.LogError("PlayMakerFSM: no state " + next);
		}

		void Enter(JsonData state)
		{
			m_active = state;
			Owner.StartCoroutine(Run(state, ++m_entries));
		}

		IEnumerator Run(JsonData state, int entry)
		{
			if (!state.Keys.Contains("actions")) yield break;
			JsonData actions = state["actions"];
			for (int i = 0; i < actions.Count && entry == m_entries; i++)
			{
				JsonData action = actions[i];
				if (action.Keys.Contains("wait")) yield return new WaitForSeconds(Convert.ToSingle(Value(action["wait"])));
				else if (action.Keys.Contains("call")) Call((string)action["call"], action.Keys.Contains("args") ? action["args"] : null);
				else if (action.Keys.Contains("activate")) Owner.transform.Find((string)action["activate"]).gameObject.SetActive((bool)action["active"]);
				else if (action.Keys.Contains("event") && Holds(action)) Event((string)action["event"]);
			}
		}

		bool Holds(JsonData action)
		{
			if (!action.Keys.Contains("if")) return true;
			JsonData test = action["if"];
			double left = Convert.ToDouble(Value(test[0]), CultureInfo.InvariantCulture);
			double right = Convert.ToDouble(Value(test[2]), CultureInfo.InvariantCulture);
			switch ((string)test[1])
			{
				case "<": return left < right;
				case "<=": return left <= right;
				case ">": return left > right;
				case ">=": return left >= right;
				case "==": return left == right;
				default: return left != right;
			}
		}

		// A literal, or for "$name" the value of that field or property of the first script that has it.
		object Value(JsonData value)
		{
			if (value.IsString && ((string)value).StartsWith("$"))
			{
				string name = ((string)value).Substring(1);
				foreach (MonoBehaviour script in Owner.GetComponents<MonoBehaviour>())
				{
					FieldInfo field = script.GetType().GetField(name, Members);
					if (field != null) return field.GetValue(script);
					PropertyInfo property = script.GetType().GetProperty(name, Members);
					if (property != null) return property.GetValue(script, null);
				}
				Debug.LogError("PlayMakerFSM: no field " + name);
				return null;
			}
			if (value.IsString) return (string)value;
			if (value.IsBoolean) return (bool)value;
			if (value.IsInt) return (int)value;
			if (value.IsLong) return (long)value;
			return (double)value;
		}

		// Calls the method on every script of the object that has one with that many parameters.
		void Call(string method, JsonData args)
		{
			int count = args == null ? 0 : args.Count;
			bool found = false;
			foreach (MonoBehaviour script in Owner.GetComponents<MonoBehaviour>())
			{
				foreach (MethodInfo info in script.GetType().GetMethods(Members))
				{
					ParameterInfo[] parameters = info.GetParameters();
					if (info.Name != method || parameters.Length != count) continue;
					found = true;
					var values = new object[count];
					for (int i = 0; i < count; i++)
						values[i] = Convert.ChangeType(Value(args[i]), parameters[i].ParameterType, CultureInfo.InvariantCulture);
					try
					{
						var routine = info.Invoke(script, values) as IEnumerator;
						if (routine != null) script.StartCoroutine(routine);
					}
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
					break;
				}
			}
			if (!found) Debug.LogError("PlayMakerFSM: no receiver for " + method);
		}
	}
}
