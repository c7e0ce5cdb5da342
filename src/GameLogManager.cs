using UnityEngine;
using System.Reflection;
using LitJson;

/// <summary>
/// Counts game events into LogData by key until SyncGameLog has sent them. The counts are kept
/// in EncryptedPlayerPrefs (UserData.LOCAL_GAME_LOG), so they survive a restart.
/// </summary>
public class GameLogManager
{
	private static GameLogManager s_Instance = null;

	public static GameLogManager instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = new GameLogManager();
			}
			return s_Instance;
		}
	}

	public LogData data = new LogData();

	/// <summary>
	/// Loads the counts not sent yet.
	/// </summary>
	public void Init()
	{
		string json = EncryptedPlayerPrefs.GetString( UserData.LOCAL_GAME_LOG, string.Empty );
		data = json.Length > 0 ? JsonMapper.ToObject<LogData>( json ) : new LogData();
	}

	/// <summary>
	/// Adds count to the LogData field named key.
	/// </summary>
	public void log( string key, long count = 1 )
	{
		FieldInfo field = typeof( LogData ).GetField( key );
		if( field == null )
		{
			Debug.LogWarning( "GameLogManager: unknown log key " + key );
			return;
		}
		field.SetValue( data, (long)field.GetValue( data ) + count );
		EncryptedPlayerPrefs.SetString( UserData.LOCAL_GAME_LOG, JsonMapper.ToJson( data ) );
	}

	/// <summary>
	/// Clears the counts once the server has them.
	/// </summary>
	public void deleteGameLog()
	{
		data = new LogData();
		EncryptedPlayerPrefs.DeleteKey( UserData.LOCAL_GAME_LOG );
	}
}
