using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Game.Tests
{
	/// <summary>
	/// One run of the game as the player starts it: the game-server stand-in on a free loopback
	/// port, a new data folder (tutorial marked done), the registered scenes, and Splash loaded.
	/// </summary>
	public sealed class GameSession : IDisposable
	{
		public readonly GameServerHost Server;
		public readonly string DataDir;

		readonly bool m_ownsServer;

		public GameSession( GameServerSettings settings = null, string dataDir = null, GameServerHost server = null, string scene = "Splash" )
		{
			m_ownsServer = server == null;
			DataDir = dataDir ?? Path.Combine( Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( Path.Combine( DataDir, "cache" ) );
			File.WriteAllText( Path.Combine( DataDir, "cache", "tutorial" ), "" );
			Environment.SetEnvironmentVariable( "GAME_DATA_DIR", DataDir );
			Server = server ?? GameServerHost.Start( 0, settings );
			Environment.SetEnvironmentVariable( "GAME_SERVER_URL", Server.BaseUrl );
			GameScenes.Register();
			Host.Reset();
			UnityEngine.Random.InitState( 0 );   // the same draws in every run, whatever ran before
			Host.LoadScene( scene );
		}

		/// <summary>The users that joined as guests (the server also holds other players of the ranks).</summary>
		public System.Collections.Generic.List<User> Guests => Server.State.Users.FindAll( u => u.GuestId.Length > 0 );

		/// <summary>The player's user on the server (the last one that joined).</summary>
		public User User => Server.State.Users[Server.State.Users.Count - 1];

		public RootMain Main => Host.Find( "RootMain" )?.GetComponent<RootMain>();

		/// <summary>Runs frames until the Main scene has opened its game room, then closes the start
		/// popups (notices, attendance) as the player does, unless asked to keep them.</summary>
		public void StartToMain( float maxSeconds = 120f, bool keepStartPopups = false )
		{
			Assert.True( Host.RunUntil( () => Main != null && RootData.instance.m_currentScene == Scene.GAME, maxSeconds ), "Main not reached: " + Host.StopReason );
			Wait( 2f );
			string popup;
			while( !keepStartPopups && ( popup = StartPopup() ) != null )
			{
				Tap( popup, "OnClickClose" );
				Wait( 0.5f );
			}
		}

		/// <summary>The open notice or attendance popup of the start, or null.</summary>
		public string StartPopup() => System.Array.Find( new[] { "RootMain/FrameModalNotice", "RootMain/FrameModalAttendWeek", "RootMain/FrameModalAttendMonth" }, p => Host.Find( p ) != null && Host.Find( p ).activeSelf );

		public void Wait( float seconds ) => Host.Run( seconds );

		/// <summary>Moves the server's clock to noon of today plus days, so that starts a few seconds
		/// apart fall on one day whatever the hour the test runs.</summary>
		public void AtNoon( int days = 0 )
		{
			Func<long> clock = Server.Clock;
			long shift = new DateTimeOffset( DateTime.Today.AddDays( days ).AddHours( 12 ) ).ToUnixTimeSeconds() - clock();
			Server.Clock = () => clock() + shift;
		}

		/// <summary>What a tap on a button does: the handler on the object at the path, then a frame.</summary>
		public object Tap( string path, string method, params object[] args )
		{
			object result = Host.Call( path, method, args );
			Host.Step();
			return result;
		}

		public GameObject Find( string path ) => Host.Find( path );

		/// <summary>Whether the object at the path exists and is shown.</summary>
		public static bool On( string path ) { GameObject go = Host.Find( path ); return go != null && go.activeInHierarchy; }

		public static bool On( Transform row, string child ) => row.Find( child ).gameObject.activeInHierarchy;

		/// <summary>A tap on a button of Main's menu bar (1_mail, 2_daily, 3_shop, ...).</summary>
		public void Menu( string menu ) { Tap( "RootMain", "OnClickMenu", Find( "RootMain/CommonView/button_menus/" + menu ) ); Wait( 0.5f ); }

		/// <summary>The analytics events of that name the game sent (the Sway stand-in's log), in order.</summary>
		public LitJson.JsonData[] Events( string name )
			=> File.ReadAllLines( Path.Combine( DataDir, "sway_events.log" ) ).Select( LitJson.JsonMapper.ToObject ).Where( e => (string)e["event"] == name ).ToArray();

		public string Label( string path ) => Host.Find( path ).GetComponent<UILabel>().text;

		/// <summary>The open alert's message, or null when no alert is open.</summary>
		public string AlertMessage( string root )
		{
			GameObject alert = Host.Find( root + "/FrameModalAlert" );
			return alert != null && alert.activeSelf ? Label( root + "/FrameModalAlert/contents/label_message" ) : null;
		}

		/// <summary>Runs the action on a device whose culture writes decimals with a comma, as many do.</summary>
		public static void WithCommaDecimals( Action action )
		{
			CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			comma.NumberFormat.NumberGroupSeparator = ".";
			CultureInfo.CurrentCulture = comma;
			try { action(); }
			finally { CultureInfo.CurrentCulture = culture; }
		}

		public void Dispose()
		{
			Host.Reset();
			if( m_ownsServer )
			{
				Server.Stop();
				try { Directory.Delete( DataDir, true ); } catch( IOException ) { }
			}
		}
	}
}
