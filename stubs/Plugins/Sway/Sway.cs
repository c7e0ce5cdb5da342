// Stand-in for the publisher's analytics and in-app message SDK (static class Sway); a plain stand-in.
// Files in the data folder (GAME_DATA_DIR, default ./game-data):
//   sway_events.log    trackEvent appends one JSON line: {"event","params":{..},"time"(unix s),"user","language"}
//   sway_iam.json      the in-app campaigns checkIAM answers: a JSON array of
//                      {"msg_serial","msg_serial_grp","actions":[..]} as IAMData reads it (none when absent)
//   sway_disabled.txt  the msg_serials that disableAction turned off, one a line; checkIAM leaves them out
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

public static class Sway
{
	static string s_userId = "", s_language = "";

	public static void setUserID(string id) { s_userId = id; }
	public static void setIAM(string id) { }
	public static void setGameLanguage(string language) { s_language = language; }
	public static string getPushRegistrationId() { return "push-" + SystemInfo.deviceUniqueIdentifier; }

	public static void trackEvent(string name, Dictionary<string, string> parameters)
	{
		var line = new Dictionary<string, object> {
			{ "event", name }, { "params", parameters }, { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
			{ "user", s_userId }, { "language", s_language } };
		File.AppendAllText(StandInData.FilePath("sway_events.log"), JsonMapper.ToJson(line) + "\n");
	}

	// All campaigns of the file (there is one local user), without those disabled by disableAction.
	public static string checkIAM()
	{
		string path = StandInData.FilePath("sway_iam.json");
		if (!File.Exists(path)) return "[]";
		string disabledPath = StandInData.FilePath("sway_disabled.txt");
		var disabled = File.Exists(disabledPath) ? File.ReadAllLines(disabledPath) : new string[0];
		JsonData all = JsonMapper.ToObject(File.ReadAllText(path)), answer = new JsonData();
		answer.SetJsonType(JsonType.Array);
		for (int i = 0; i < all.Count; i++)
			if (!disabled.Contains((string)all[i]["msg_serial"])) answer.Add(all[i]);
		return answer.ToJson();
	}

	public static void disableAction(string serial)
	{
		File.AppendAllText(StandInData.FilePath("sway_disabled.txt"), serial + "\n");
	}
}
