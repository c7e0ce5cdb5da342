// Part of the stand-in for the Unity engine (UnityEngine): the base class of the game's scripts,
// with coroutines (Coroutines.cs).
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

	}
}
