// Stand-in for NGUI (EventDelegate): a callback kept in a list (a tween's onFinished) and run when
// the event happens. A callback set by code is not serialized, so a copy of the object holds
// empty delegates.
using System;
using System.Collections.Generic;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback callback) { mCallback = callback; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	/// <summary>Adds the callback unless the list holds it already.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
			if (d.mCallback == callback) return d;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	/// <summary>Runs every callback of the list (a copy, as a callback may change the list).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}
