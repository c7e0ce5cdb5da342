// Part of the stand-in for the Unity engine (UnityEngine): the Android bridge. The class
// com.unity3d.player.UnityPlayer's static "currentActivity" is an activity stand-in answering
// getLocale (Host.Locale), getLocaleInfo (Host.Language), getMemoryInfo (a plain text), and the
// billing call purchaseItemImp, which goes to the billing stand-in (Billing.cs). Other Java
// classes and calls (createIap among them) answer nothing (default values).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_class;
		internal Func<string, object[], object> m_calls;   // the stand-in's answers, by method name

		public AndroidJavaObject(string className, params object[] args) { m_class = className; }

		public void Call(string methodName, params object[] args) { Answer(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return As<T>(Answer(methodName, args)); }
		public T GetStatic<T>(string fieldName)
		{
			if (m_class == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)Activity();
			return default(T);
		}
		public void Dispose() { }

		object Answer(string method, object[] args) { return m_calls?.Invoke(method, args ?? new object[0]); }
		static T As<T>(object o) { return o is T t ? t : default(T); }

		static AndroidJavaObject Activity()
		{
			return new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity")
			{
				m_calls = (method, args) =>
				{
					switch (method)
					{
						case "getLocale": return Host.Locale;
						case "getLocaleInfo": return Host.Language;
						case "getMemoryInfo": return "total: " + SystemInfo.systemMemorySize + "MB, available: " + SystemInfo.systemMemorySize / 2 + "MB";
						case "purchaseItemImp": Billing.Purchase(args.Length > 0 ? args[0] as string : null); return null;
					}
					return null;
				}
			};
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
