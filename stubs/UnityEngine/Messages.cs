// Part of the stand-in for the Unity engine (UnityEngine): calling script methods by name, as
// Unity's messages do: SendMessage / BroadcastMessage / SendMessageUpwards (0 or 1 argument,
// any visibility, a parameterless method also takes a call with an argument), with an
// exception in the callee logged and the caller going on. Lookups are cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		/// <summary>Marks "no argument" (null is a real argument).</summary>
		public static readonly object None = new object();

		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Every instance method of the name on the script class and its bases, most derived first.</summary>
		public static MethodInfo[] Methods(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(Declared))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) list.Add(mi);
			return s_methods[(type, name)] = list.ToArray();
		}

		/// <summary>The method that a call with this argument (or None) reaches, or null.</summary>
		public static MethodInfo Pick(Type type, string name, object arg)
		{
			MethodInfo[] all = Methods(type, name);
			foreach (MethodInfo mi in all)
			{
				ParameterInfo[] ps = mi.GetParameters();
				if (arg == None ? ps.Length == 0 : ps.Length == 1 && Fits(ps[0].ParameterType, arg)) return mi;
			}
			if (arg != None) foreach (MethodInfo mi in all) if (mi.GetParameters().Length == 0) return mi;
			return null;
		}

		static bool Fits(Type t, object arg)
		{
			if (arg == null) return !t.IsValueType;
			return t.IsInstanceOfType(arg) || arg is IConvertible && (t.IsPrimitive || t.IsEnum) && !(arg is string);
		}

		static object Adapt(Type t, object arg)
		{
			if (arg == null || t.IsInstanceOfType(arg)) return arg;
			if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(arg));
			return Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>Invokes; a returned IEnumerator becomes a coroutine of the script; exceptions are logged.</summary>
		public static object Call(Component target, MethodInfo mi, object arg)
		{
			try
			{
				ParameterInfo[] ps = mi.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { arg == None ? Default(ps[0].ParameterType) : Adapt(ps[0].ParameterType, arg) };
				object result = mi.Invoke(target, args);
				if (result is IEnumerator e && target is MonoBehaviour mb && mi.ReturnType == typeof(IEnumerator)) mb.StartCoroutine(e);
				return result;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		public static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		/// <summary>Calls the method on every script of the object that has it; true when one had it.</summary>
		public static bool Send(GameObject go, string name, object arg, SendMessageOptions options)
		{
			bool found = false;
			if (go != null && go.activeInHierarchy)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_destroyed) continue;
					MethodInfo mi = Pick(c.GetType(), name, arg);
					if (mi == null) continue;
					found = true;
					Call(c, mi, arg);
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver! (object " + (go != null ? go.name : "null") + ")");
			return found;
		}

		public static void Broadcast(GameObject go, string name, object arg, SendMessageOptions options)
		{
			bool found = false;
			foreach (GameObject g in Engine.Subtree(go)) found |= Send(g, name, arg, SendMessageOptions.DontRequireReceiver);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + name + " has no receiver! (object " + go.name + ")");
		}

		public static void Upwards(GameObject go, string name, object arg, SendMessageOptions options)
		{
			bool found = false;
			for (Transform t = go.transform; t != null; t = t.m_parent) found |= Send(t.gameObject, name, arg, SendMessageOptions.DontRequireReceiver);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + name + " has no receiver! (object " + go.name + ")");
		}
	}
}
