// Part of the stand-in for the Unity engine (UnityEngine): the device's storage and identity, in
// the data folder (setting GAME_DATA_DIR, default ./game-data): persistentDataPath = <dir>/files,
// temporaryCachePath = <dir>/cache, PlayerPrefs in <dir>/playerprefs.json (written on each
// change), a stable device id in <dir>/device_id (made once).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Device
	{
		public static string DataDir
		{
			get
			{
				string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				return Path.GetFullPath(string.IsNullOrEmpty(d) ? "game-data" : d);
			}
		}
		public static string Folder(string name)
		{
			string p = Path.Combine(DataDir, name);
			Directory.CreateDirectory(p);
			return p;
		}

		static string s_deviceId;
		public static string DeviceId
		{
			get
			{
				if (s_deviceId != null) return s_deviceId;
				Directory.CreateDirectory(DataDir);
				string file = Path.Combine(DataDir, "device_id");
				if (File.Exists(file)) s_deviceId = File.ReadAllText(file).Trim();
				if (string.IsNullOrEmpty(s_deviceId))
				{
					s_deviceId = Guid.NewGuid().ToString("N");
					File.WriteAllText(file, s_deviceId);
				}
				return s_deviceId;
			}
		}

		public static void Reset() { s_deviceId = null; PlayerPrefs.Reload(); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Device.DeviceId; } }
		/// <summary>
		/// These are fixed values in this stub, unlike Unity, which reports the running device's
		/// model, operating system and memory in megabytes.
		/// </summary>
		public static string deviceModel { get { return "Android Phone"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class PlayerPrefs
	{
		// one file: { "ints": {...}, "strings": {...} }
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store s_store;

		static string File_ { get { return Path.Combine(Device.DataDir, "playerprefs.json"); } }
		static Store Data
		{
			get
			{
				if (s_store != null) return s_store;
				try { s_store = File.Exists(File_) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(File_)) : null; }
				catch (Exception e) { Debug.LogError("PlayerPrefs: " + e.Message); }
				return s_store = s_store ?? new Store();
			}
		}
		internal static void Reload() { s_store = null; }

		public static void Save()
		{
			Directory.CreateDirectory(Device.DataDir);
			File.WriteAllText(File_, JsonSerializer.Serialize(Data));
		}

		static void Remove(string key) { Data.ints.Remove(key); Data.strings.Remove(key); }
		/// <summary>
		/// Each SetInt, SetString, DeleteKey and DeleteAll writes the file at once in this stub,
		/// while Unity keeps changes in memory until Save or application quit.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static void DeleteAll() { s_store = new Store(); Save(); }
	}
}
