/*
 * Covers the baccarat tab, the Game scene and stand-alone scene scripts. The constructor adds
 * m_log.Add to Host.Logged so each line logged during a test is kept for assertions, and Dispose
 * removes it. OpenBaccarat starts a session with a chosen starting money and enters the baccarat
 * tab; AssertEntered checks the tab's state right after entering. Add creates a scene object
 * carrying a script, sets inspector fields given as "name=value" strings, and steps one frame so
 * Start has run before the test reads anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 14: the baccarat tab, the Game test scene (RootGame), and the test, sample and scene scripts.</summary>
	public class SceneScriptTests : IDisposable
	{
		const string BACCARAT = "RootMain/FrameSubBaccarat";

		readonly List<string> m_log = new List<string>();

		public SceneScriptTests() { Host.Logged += m_log.Add; }

		public void Dispose() { Host.Logged -= m_log.Add; }

		/// <summary>A player of the class that the money gives, on the baccarat tab.</summary>
		static GameSession OpenBaccarat( long money )
		{
			GameSession game = new GameSession( new GameServerSettings { StartMoney = money } );
			game.StartToMain();
			// The button object is passed as the tap's argument, so OnClickGame knows which game
			// tab to open.
			game.Tap( "RootMain", "OnClickGame", game.Find( "RootMain/CommonView/button_games/3_baccarat" ) );
			game.Wait( 1f );
			Assert.True( game.Find( BACCARAT ).activeSelf );
			return game;
		}

		static BaccaractTable Table( string frame ) => Host.Find( frame + "/Table" ).GetComponent<BaccaractTable>();

		/// <summary>
		/// The colour channels are compared to three decimals. The cover flag, the hidden win
		/// effects and the active, sittable table are the entered state.
		/// </summary>
		static void AssertEntered( string frame, float r, float g, float b, bool cover )
		{
			Color c = Host.Find( frame + "/background_color" ).GetComponent<UISprite>().color;
			Assert.Equal( r, c.r, 3 );
			Assert.Equal( g, c.g, 3 );
			Assert.Equal( b, c.b, 3 );
			Assert.Equal( cover, Host.Find( frame + "/background_tablecover" ).activeSelf );
			foreach( string win in new[] { "sprite_animation_win_light", "sprite_win_word", "label_win_reward" } )
				Assert.False( Host.Find( frame + "/AnimationManager/" + win ).activeSelf );
			Assert.True( Table( frame ).m_isSitAvaible );
			Assert.True( Table( frame ).gameObject.activeSelf );
		}

		/// <summary>A scene object holding the script, with its inspector values, then a frame (Start).</summary>
		static T Add<T>( params string[] values ) where T : Component
		{
			// Each value is split at '=': "mResoultion=1920,1080" gives field mResoultion with
			// value "1920,1080". A value without '=' throws, and so does a repeated field name in
			// ToDictionary.
			Dictionary<string, string> fields = values.ToDictionary( v => v.Split( '=' )[0], v => v.Split( '=' )[1] );
			T script = (T)Host.AddSceneObject( typeof( T ).Name, fields );
			// One frame so the script's Start has run before it is returned.
			Host.Step();
			return script;
		}

		/// <summary>
		/// The starting money decides the class uid. Gold (uid 2) gets no table cover and Platinum
		/// (uid 3) does.
		/// </summary>
		[Theory]
		[InlineData( 10000000L, 2, 0.0392f, 0.3529f, 0.4314f, false )]   // Gold
		[InlineData( 100000000L, 3, 0.3529f, 0.0784f, 0.3137f, true )]   // Platinum
		public void The_baccarat_tab_takes_the_colour_of_the_class_and_covers_the_table_for_an_odd_uid( long money, int uid, float r, float g, float b, bool cover )
		{
			using( GameSession game = OpenBaccarat( money ) )
			{
				Assert.Equal( uid, RootData.instance.m_currentClassType );
				Assert.False( game.Find( BACCARAT + "/panel_lock" ).activeSelf );
				AssertEntered( BACCARAT, r, g, b, cover );
			}
		}

		[Fact]
		public void A_bet_on_the_table_asks_before_leaving_and_leaving_turns_every_card_face_down()
		{
			using( GameSession game = OpenBaccarat( 10000000L ) )
			{
				BaccaractTable table = Table( BACCARAT );
				// The table holds six cards. Each is put into an opened, raised and enlarged state
				// so the reset on leaving can be seen.
				Assert.Equal( 6, table.m_listCard.Count );
				foreach( Card card in table.m_listCard )
				{
					card.SetState( Card.CardState.Opening );
					card.transform.localScale = new Vector3( 1.2f, 1.2f, 1f );
					card.transform.FindChild( "Back" ).localPosition = new Vector3( 0f, 30f, 0f );
					card.transform.FindChild( "Front" ).GetComponent<UISprite>().depth = 40;
				}
				// Setting the bet flag makes the game button show its playing mark and makes
				// leaving ask first.
				table.m_IsNBetted = true;
				game.Wait( 1.5f );
				Assert.True( game.Find( "RootMain/CommonView/button_games/3_baccarat/playing" ).activeSelf );

				game.Tap( "RootMain", "OnClickHome" );
				game.Wait( 0.5f );
				Assert.Equal( StringTable.ALERT_BACK_LOBBY_DECIDE, game.AlertMessage( "RootMain" ) );
				Assert.True( game.Find( BACCARAT ).activeSelf );

				game.Tap( "RootMain/FrameModalAlert", "OnConfirm" );
				game.Wait( 2f );
				Assert.False( game.Find( BACCARAT ).activeSelf );
				Assert.True( RootData.instance.isLobbyRoom );
				// Every card must be back to face down: front turned 90° on y, back at 0°, both at
				// depth 32, back at the origin and scale one.
				foreach( Card card in table.m_listCard )
				{
					Transform front = card.transform.FindChild( "Front" ), back = card.transform.FindChild( "Back" );
					Assert.Equal( 90f, front.localRotation.eulerAngles.y, 3 );
					Assert.Equal( 0f, back.localRotation.eulerAngles.y, 3 );
					Assert.Equal( 32, front.GetComponent<UISprite>().depth );
					Assert.Equal( 32, back.GetComponent<UISprite>().depth );
					Assert.Equal( Vector3.zero, back.localPosition );
					Assert.Equal( Vector3.one, card.transform.localScale );
				}
			}
		}

		[Fact]
		public void The_Game_scene_loads_the_tables_and_its_U_key_toggles_the_baccarat_frame()
		{
			using( GameSession game = new GameSession( scene: "Game" ) )
			{
				game.Wait( 0.5f );
				// The Game scene loads the tables itself, including five class rows, and creates
				// no baccarat frame until U is pressed.
				Assert.Equal( 5, MgrTable.GetList<ClassTableData>().Count );
				Assert.Null( game.Find( "RootGame/FrameSubBaccarat" ) );

				Host.PressKey( KeyCode.U );
				game.Wait( 0.1f );
				// The first U builds the frame in its entered state. The second hides it and the
				// third shows it again.
				AssertEntered( "RootGame/FrameSubBaccarat", 0.2549f, 0.3137f, 0.2157f, false );

				Host.PressKey( KeyCode.U );
				game.Wait( 0.1f );
				Assert.False( game.Find( "RootGame/FrameSubBaccarat" ).activeSelf );

				Host.PressKey( KeyCode.U );
				game.Wait( 0.1f );
				Assert.True( game.Find( "RootGame/FrameSubBaccarat" ).activeSelf );
			}
		}

		[Fact]
		public void Test_starts_the_broadcast_of_the_1400_m_race()
		{
			using( GameSession game = new GameSession( scene: "Game" ) )
			{
				Add<Test>();
				// Starting the Test script logs the broadcast line and sets the distance to 1400
				// m.
				Assert.Contains( "#MgrBroadcast 1400m", m_log );
				Assert.Equal( RacingDistance.DISTANCE1400, MgrBroadcast.instance.m_Distance );
			}
		}

		[Fact]
		public void TestBingo_logs_the_bingo_chance_for_each_count_of_balls_from_4_to_74()
		{
			using( GameSession game = new GameSession( scene: "Game" ) )
			{
				Add<TestBingo>();
				List<string> lines = m_log.Where( l => l.StartsWith( "OutBall: " ) ).ToList();
				// One line for each ball count from 4 to 74 inclusive, which is 71 lines.
				Assert.Equal( 71, lines.Count );
				int last = -1;
				for( int i = 0; i < lines.Count; i++ )
				{
					// A line reads "OutBall: n, hits / 10000 : percent". The percent must equal
					// hits / 100, so 2500 hits gives 25.
					string[] parts = lines[i].Substring( "OutBall: ".Length ).Split( new[] { ", ", " / ", " : " }, StringSplitOptions.None );
					Assert.Equal( 4 + i, int.Parse( parts[0] ) );
					int hits = int.Parse( parts[1] );
					Assert.Equal( "10000", parts[2] );
					Assert.Equal( hits / 100f, float.Parse( parts[3], System.Globalization.CultureInfo.InvariantCulture ), 3 );
					// A drop of up to 300 hits from the previous count is allowed.
					Assert.True( hits >= last - 300, lines[i] );   // more balls, more bingos (within chance)
					last = hits;
				}
				Assert.StartsWith( "OutBall: 74, 10000 / 10000", lines[70] );   // one ball missing can break one line only
			}
		}

		[Fact]
		public void TestEffectCoin_throws_coins_from_its_object_on_Space()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				TestEffectCoin test = Add<TestEffectCoin>();
				Assert.Equal( 0, test.transform.childCount );

				Host.PressKey( KeyCode.Space );
				Host.Step();
				// Space spawns coins as children of the script's object, the first wave all
				// showing the same sprite.
				Assert.Equal( 15, test.transform.childCount );   // the first of 5 waves of 15
				Assert.All( test.transform.Cast<Transform>(), t => Assert.Equal( "effect_coin_0", t.GetComponent<UISprite>().spriteName ) );

				game.Wait( 0.45f );
				Assert.Contains( test.transform.Cast<Transform>(), t => t.localPosition.y < -100f );   // they fall
				game.Wait( 1.5f );
				Assert.Equal( 0, test.transform.childCount );   // and go back to the pool
			}
		}

		/// <summary>
		/// 105 steps make 3.5 s, so each Host.Step advances 1/30 s.
		/// </summary>
		[Fact]
		public void MoveSample_moves_2_along_x_and_back_on_a_loop()
		{
			using( GameSession game = new GameSession( scene: "Game" ) )
			{
				MoveSample sample = Add<MoveSample>();
				List<float> xs = new List<float>();
				for( int i = 0; i < 105; i++ )   // 3.5 s, 1 s each way after a 0.1 s delay
				{
					Host.Step();
					xs.Add( sample.transform.localPosition.x );
				}
				// The first 45 steps (1.5 s) reach 2, the next 30 return to 0, and the rest go out
				// to 2 again; no sample leaves [-0.01, 2.01].
				Assert.Equal( 2f, xs.Take( 45 ).Max(), 2 );
				Assert.Equal( 0f, xs.Skip( 45 ).Take( 30 ).Min(), 2 );   // back
				Assert.Equal( 2f, xs.Skip( 75 ).Max(), 2 );   // and out again
				Assert.All( xs, x => Assert.InRange( x, -0.01f, 2.01f ) );
			}
		}

		[Fact]
		public void RotateSample_punches_its_object_up_and_back()
		{
			using( GameSession game = new GameSession( scene: "Game" ) )
			{
				RotateSample sample = Add<RotateSample>();
				game.Wait( 0.3f );
				// After 0.3 s the object has not moved yet.
				Assert.Equal( Vector3.zero, sample.transform.localPosition );   // its delay
				float top = 0f;
				for( int i = 0; i < 60; i++ )
				{
					Host.Step();
					top = Math.Max( top, sample.transform.localPosition.y );
				}
				// Over the next 60 steps (2 s) the peak height lies between 0.15 and 0.26; y ends
				// back at 0, and x never moves.
				Assert.InRange( top, 0.15f, 0.26f );
				Assert.Equal( 0f, sample.transform.localPosition.y, 2 );
				Assert.Equal( 0f, sample.transform.localPosition.x );
			}
		}

		[Fact]
		public void SampleInfo_draws_its_text_and_link_button()
		{
			using( GameSession game = new GameSession( scene: "Game" ) )
			{
				Add<SampleInfo>();
				// The script draws exactly two GUI lines: its text and its link button.
				Assert.Equal( 2, Host.GuiLines.Count );
				Assert.StartsWith( "iTween can spin, shake, punch, move", Host.GuiLines[0] );
				Assert.EndsWith( "visit: [http://itween.pixelplacement.com]", Host.GuiLines[1] );
			}
		}

		[Fact]
		public void UsageCounter_loads_the_stored_usage_counts_and_stores_each_use()
		{
			using( GameSession game = new GameSession( scene: "Game" ) )
			{
				PlayerPrefs.SetInt( LOG_KEY.slot, 7 );
				PlayerPrefs.SetInt( LOG_KEY.bingo, 2 );
				Add<UsageCounter>();
				UsageCounter.LogUsageCount();
				// Counts are logged in a fixed order: racing, slot, baccaract, bingo. Keys never
				// stored show 0.
				Assert.Equal( new[] { "racing Used count : 0", "slot Used count : 7", "baccaract Used count : 0", "bingo Used count : 2" },
					m_log.Where( l => l.StartsWith( "UsedObject : " ) ).Select( l => l.Substring( "UsedObject : ".Length ) ) );
				// CountUse adds one to the stored count, so 7 becomes 8.
				UsageCounter.CountUse( LOG_KEY.slot );
				Assert.Equal( 8, PlayerPrefs.GetInt( LOG_KEY.slot ) );
			}
		}

		[Theory]
		[InlineData( "1280x720", 1f )]   // the 16:9 of the resolution: the size stays
		[InlineData( "1024x768", 1.3333f )]   // narrower: the camera sees more
		public void ScreenSetting_sizes_its_camera_to_the_screen( string screen, float size )
		{
			// GAME_SCREEN sets the screen size the host reports, and the finally block clears it
			// for later tests.
			Environment.SetEnvironmentVariable( "GAME_SCREEN", screen );
			try
			{
				using( GameSession game = new GameSession( scene: "Game" ) )
				{
					// The reference is 1920x1080 (16:9). A 1280x720 screen has the same ratio, so
					// the size stays 1; a 4:3 screen gives (16/9) / (4/3) = 1.3333.
					ScreenSetting setting = Add<ScreenSetting>( "mResoultion=1920,1080" );
					Assert.Equal( size, setting.mCamera.orthographicSize, 3 );
					// Starting ScreenSetting also stops the screen from sleeping.
					Assert.Equal( SleepTimeout.NeverSleep, Screen.sleepTimeout );
				}
			}
			finally { Environment.SetEnvironmentVariable( "GAME_SCREEN", null ); }
		}
	}
}
