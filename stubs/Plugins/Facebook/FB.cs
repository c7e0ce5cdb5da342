// Stand-in for the social sign-in SDK that src reaches as FB (namespaces Facebook, Facebook.MiniJSON); a plain
// stand-in: one local user, no network. Answers come at the next frame, as the SDK's would.
// Settings: facebook.json in the data folder (GAME_DATA_DIR, default ./game-data):
//   {"id","name","locale","picture","fail_login":bool,"friends":[{"id","name","picture"}..],"invitable_friends":[..]}
//   absent: id "100000000000001", name "Local Player", no friends. fail_login makes FB.Login fail.
// A login is kept in facebook_session in the same folder, so the next start's FB.Init finds the user logged in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET }
}

namespace Facebook.MiniJSON
{
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text, string error) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
}

public sealed class FB
{
	// Hidden object that runs the answers; the state lives on it and goes with it when the host resets.
	class Runner : MonoBehaviour
	{
		public bool initialized;
		public JsonData user;	// the logged-in user (settings), null when logged out
		public int requests;
		IEnumerator NextFrame(Action action) { yield return null; action(); }
		public void Later(Action action) { StartCoroutine(NextFrame(action)); }
	}
	static Runner s_runner;
	static Runner Run
	{
		get
		{
			if (s_runner == null)
			{
				var go = new GameObject("FB");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_runner = go.AddComponent<Runner>();
			}
			return s_runner;
		}
	}

	public static InitDelegate OnInitComplete;
	public static bool IsInitialized { get { return s_runner != null && s_runner.initialized; } }
	public static bool IsLoggedIn { get { return IsInitialized && s_runner.user != null; } }
	public static string UserId { get { return IsLoggedIn ? (string)s_runner.user["id"] : ""; } }

	static JsonData Settings()
	{
		string path = StandInData.FilePath("facebook.json");
		return File.Exists(path) ? JsonMapper.ToObject(File.ReadAllText(path))
			: JsonMapper.ToObject("{\"id\":\"100000000000001\",\"name\":\"Local Player\"}");
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		OnInitComplete = onInitComplete;
		Runner run = Run;
		run.Later(() => {
			if (!run.initialized)
			{
				run.initialized = true;
				if (File.Exists(StandInData.FilePath("facebook_session"))) run.user = Settings();
			}
			if (OnInitComplete != null) OnInitComplete();
		});
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Runner run = Run;
		run.Later(() => {
			JsonData user = Settings();
			if (user.Keys.Contains("fail_login") && (bool)user["fail_login"])
			{
				callback(new FBResult("{\"is_logged_in\":false}", "Login failed"));
				return;
			}
			run.user = user;
			File.WriteAllText(StandInData.FilePath("facebook_session"), UserId);
			var text = new JsonData();
			text["is_logged_in"] = true;
			text["user_id"] = UserId;
			text["access_token"] = "local-token-" + UserId;
			text["granted_scopes"] = scope;
			callback(new FBResult(text.ToJson(), null));
		});
	}

	// Answers the logged-in user's "/me?fields=a,b.limit(n).fields(..),.." with the top-level fields asked for.
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
	{
		Run.Later(() => {
			if (!IsLoggedIn) { callback(new FBResult("", "Not logged in")); return; }
			JsonData user = s_runner.user, me = new JsonData();
			int q = query.IndexOf("fields=");
			string fields = q < 0 ? "id,name" : query.Substring(q + 7);
			int depth = 0, start = 0;
			for (int i = 0; i <= fields.Length; i++)
			{
				char c = i < fields.Length ? fields[i] : ',';
				if (c == '(') depth++;
				else if (c == ')') depth--;
				else if (c == ',' && depth == 0)
				{
					string field = fields.Substring(start, i - start).Split('.', '(')[0];
					start = i + 1;
					if (field == "id" || field == "name") me[field] = user[field];
					else if (field == "locale") me[field] = user.Keys.Contains("locale") ? user["locale"] : "en_US";
					else if (field == "link") me[field] = "https://localhost/users/" + (string)user["id"];
					else if (field == "picture") me[field] = Picture(user);
					else if (field == "friends" || field == "invitable_friends") me[field] = People(user, field);
				}
			}
			callback(new FBResult(me.ToJson(), null));
		});
	}

	static JsonData Picture(JsonData person)
	{
		var picture = new JsonData();
		picture["data"] = new JsonData();
		picture["data"]["url"] = person.Keys.Contains("picture") ? person["picture"] : "";
		picture["data"]["is_silhouette"] = !person.Keys.Contains("picture");
		return picture;
	}

	static JsonData People(JsonData user, string list)
	{
		var data = new JsonData();
		data.SetJsonType(JsonType.Array);
		if (user.Keys.Contains(list))
		{
			for (int i = 0; i < user[list].Count; i++)
			{
				JsonData person = user[list][i], row = new JsonData();
				row["id"] = person["id"];
				row["name"] = person["name"];
				row["picture"] = Picture(person);
				data.Add(row);
			}
		}
		var answer = new JsonData();
		answer["data"] = data;
		return answer;
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Runner run = Run;
		run.Later(() => {
			if (!IsLoggedIn) { callback(new FBResult("", "Not logged in")); return; }
			var result = new JsonData();
			result["request"] = (++run.requests + 1000000000000000L).ToString();
			result["to"] = new JsonData();
			result["to"].SetJsonType(JsonType.Array);
			foreach (string id in to) result["to"].Add(id);
			callback(new FBResult(result.ToJson(), null));
		});
	}
}
