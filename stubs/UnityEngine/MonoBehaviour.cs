// Part of the stand-in for the Unity engine (UnityEngine): the base class of the game's scripts,
// with coroutines (Coroutines.cs) and delayed calls (Invoke, InvokeRepeating).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return Coroutines.StartByName(this, methodName, Messages.None); }
		public Coroutine StartCoroutine(string methodName, object value) { return Coroutines.StartByName(this, methodName, value); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.m_name == methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Invokes.Cancel(this, null); }
		public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }

	}
}
