/*
 * Drives the main scene through one GameSession per test: the lobby and its class rooms, the game
 * tabs and their slides, the menu bar and its popups, the top bar's counters, level-ups, money
 * refills, resuming from the background and deep links. Taps call the same handlers a player
 * triggers and are followed by short waits for animations and server round trips. RootData's root
 * view is also called directly, to send notifications or exp without going through the UI. Checks
 * read object visibility with the statically imported On helper, labels and positions, and the
 * server's record of the user.
 */
using GameServer;
using UnityEngine;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
	/// <summary>Issue 5: the lobby and its class rooms, the game tabs, the menu bar and top bar, and progression.</summary>
	public class LobbyTests
	{
		/// <summary>
		/// Scene paths of the shared top and menu bars, the lobby frame and the alert; CLASS takes
		/// a class number appended to it.
		/// </summary>
		const string COMMON = "RootMain/CommonView";
		const string LOBBY = "RootMain/FrameMainLobbyRoom";
		const string ALERT = "RootMain/FrameModalAlert";
		const string TABS = COMMON + "/button_games/";
		const string MENUS = COMMON + "/button_menus/";
		const string CLASS = LOBBY + "/contents_class/class_";

		/// <summary>
		/// RootData's root view, used to send notifications, exp and deep links straight to the
		/// scene.
		/// </summary>
		static RootView View => RootData.instance.m_RootView;

		/// <summary>A lock panel is set on its frame whether the frame is shown or not.</summary>
		static bool Locked( string frame ) { return Host.Find( "RootMain/" + frame + "/panel_lock" ).activeSelf; }

		static void ToLobby( GameSession game )
		{
			// Going home asks for confirmation while a game is in play, so this helper only suits
			// a room with nothing running.
			game.Tap( "RootMain", "OnClickHome" );
			game.Wait( 1f );
			Assert.True( RootData.instance.isLobbyRoom );
		}

		static void EnterRoom( GameSession game, int classType )
		{
			// The lobby's handler gets the class room's object as its argument; 1.5 seconds cover
			// the move into the room.
			game.Tap( LOBBY, "OnClickClassRoom", game.Find( CLASS + classType ) );
			game.Wait( 1.5f );
		}

		static void Tab( GameSession game, string tab )
		{
			// Half a second lets the tab's slide finish; a tap during the slide is ignored.
			game.Tap( "RootMain", "OnClickGame", game.Find( TABS + tab ) );
			game.Wait( 0.5f );
		}

		static string Alert( GameSession game ) { return game.AlertMessage( "RootMain" ); }

		/// <summary>
		/// A press of Escape, the device's back key.
		/// </summary>
		static void Back( GameSession game ) { Host.PressKey( KeyCode.Escape ); game.Wait( 0.5f ); }

		[Fact]
		public void Home_and_the_back_key_go_to_the_lobby_and_a_room_leads_back_with_the_menu_bar()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				ToLobby( game );

				// The lobby hides the game tabs. Class 0 is open from the start, and classes 1 to
				// 4 are locked and show their money limits.
				Assert.False( On( COMMON + "/button_games" ) );
				Assert.True( On( LOBBY + "/FacebookLoginButton" ) );
				Assert.Equal( StringTable.LOBBY_ROOM_ENTER_DESCRIPT, game.Label( LOBBY + "/EnterDescriptLabel" ) );
				Assert.False( On( CLASS + "0/contents/sprite_lock" ) );
				string[] limits = { "1M", "10M", "100M", "1B" };
				for( int i = 1; i < 5; i++ )
				{
					Assert.True( On( CLASS + i + "/contents/sprite_lock" ) );
					Assert.Equal( limits[i - 1], game.Label( CLASS + i + "/contents/label_limit" ) );
				}

				EnterRoom( game, 0 );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.True( On( COMMON + "/button_games" ) );
				// In the game room the open button that the lobby hides is back, and it closes the menu bar.
				Assert.True( On( COMMON + "/button_open" ) );
				game.Tap( "RootMain", "OnClickOpen" );
				game.Wait( 0.5f );
				// The open button in the room moves the menu bar's left half out to x = -805.
				Assert.Equal( -805f, game.Find( COMMON + "/UpMenu/Left" ).transform.localPosition.x );

				// The back key in a room asks before returning to the lobby; in the lobby it asks
				// before quitting, and confirming stops the host.
				Back( game );
				Assert.Equal( StringTable.ALERT_BACK_LOBBY_ESC, Alert( game ) );
				game.Tap( ALERT, "OnConfirm" );
				game.Wait( 1f );
				Assert.True( RootData.instance.isLobbyRoom );

				Back( game );
				Assert.Equal( StringTable.ALERT_GAME_QUIT, Alert( game ) );
				game.Tap( ALERT, "OnConfirm" );
				Assert.True( Host.Stopped );
			}
		}

		[Fact]
		public void A_game_in_play_lights_its_tab_and_home_asks_before_leaving()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				Tab( game, "2_slot" );
				game.Tap( "RootMain/FrameSubSlot", "OnClickSpin" );
				game.Wait( 1.2f );
				// The slot's playing mark lights up while its spin runs.
				Assert.True( On( TABS + "2_slot/playing" ) );

				game.Tap( "RootMain", "OnClickHome" );
				game.Wait( 0.5f );
				// With a game in play, home asks first; after a cancel the player stays in the
				// room, and after 6 seconds the spin has ended and the mark is off.
				Assert.Equal( StringTable.ALERT_BACK_LOBBY_DECIDE, Alert( game ) );
				game.Tap( ALERT, "OnCancel" );
				game.Wait( 6f );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.False( On( TABS + "2_slot/playing" ) );
			}
		}

		[Fact]
		public void A_locked_room_asks_for_money_and_a_class_up_opens_it_with_its_bets_and_games()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				ToLobby( game );
				// A room above the player's class refuses entry and keeps the player in the lobby
				// with the not-enough-money alert.
				EnterRoom( game, 1 );
				Assert.True( RootData.instance.isLobbyRoom );
				Assert.Equal( StringTable.ALERT_NOTENOUGH_MONEY_DECIDE, Alert( game ) );
				game.Tap( ALERT, "OnCancel" );

				// SetMoney adds to the balance: the default 100,000 plus 900,000 reaches the
				// Silver limit of 1,000,000, which opens the class-up popup and unlocks room 1.
				UserData.instance.SetMoney( 900000 );   // a win that reaches the Silver limit
				game.Wait( 0.5f );
				Assert.True( On( "RootMain/FrameModalClassUp" ) );
				Assert.Equal( 1, UserData.instance.classIndex );
				Assert.False( On( CLASS + "1/contents/sprite_lock" ) );
				game.Tap( "RootMain/FrameModalClassUp", "OnClickCollect" );

				EnterRoom( game, 1 );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.Equal( 1, RootData.instance.m_currentClassType );
				Assert.Equal( "[DV]menu_btn(2)-2class_1", game.Find( COMMON + "/sprite_class" ).GetComponent<UISprite>().spriteName );
				Assert.Equal( "Silver", UserData.instance.MyClassTableData.name );
				Assert.False( Locked( "FrameSubVideopoker" ) );
				// Silver unlocks the video poker; baccarat still needs a higher class.
				Assert.True( Locked( "FrameSubBaccarat" ) );

				// Syncing sends the room class and the money to the server, which then records
				// class 1 and 1,000,000.
				UserData.instance.SyncMoneyData( null );
				game.Wait( 0.5f );
				Assert.Equal( 1, game.User.RoomClass );
				Assert.Equal( 1000000, game.User.Money );
			}
		}

		/// <summary>The start room follows the money (DeciedClassType), and the lock panels follow the room's class.</summary>
		[Theory]
		[InlineData( 999999, 0 )]
		[InlineData( 1000000, 1 )]
		public void The_room_class_comes_from_the_money_and_locks_the_games_above_it( long money, int classType )
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartMoney = money } ) )
			{
				game.StartToMain();
				Assert.Equal( classType, RootData.instance.m_currentClassType );
				Assert.False( Locked( "FrameSubSlot" ) );
				// Each game unlocks at a room class: video poker from 1, baccarat from 2, bingo
				// from 3, and in the derby the quinella view from 1 and the trio view from 2. The
				// slot is open in every case.
				Assert.Equal( classType < 1, Locked( "FrameSubVideopoker" ) );
				Assert.Equal( classType < 2, Locked( "FrameSubBaccarat" ) );
				Assert.Equal( classType < 3, Locked( "FrameSubBingo" ) );

				// The derby's lock panel follows the view shown, so each view is opened before its
				// lock is read.
				game.Tap( "RootMain/FrameSubDerby", "OnDoubleView" );
				Assert.Equal( classType < 1, Locked( "FrameSubDerby" ) );
				game.Tap( "RootMain/FrameSubDerby", "OnTrioView" );
				Assert.Equal( classType < 2, Locked( "FrameSubDerby" ) );
			}
		}

		[Fact]
		public void Each_game_tab_slides_its_frame_in_and_the_old_one_out()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				string[] tabs = { "2_slot", "3_baccarat", "4_bingo", "5_videopoker", "1_derby" };
				string[] frames = { "FrameSubSlot", "FrameSubBaccarat", "FrameSubBingo", "FrameSubVideopoker", "FrameSubDerby" };
				// The room opens on the derby, which is the first frame to slide out.
				string old = "FrameSubDerby";
				for( int i = 0; i < tabs.Length; i++ )
				{
					Tab( game, tabs[i] );
					Assert.True( On( TABS + tabs[i] + "/on" ) );
					Assert.True( On( "RootMain/" + frames[i] ) );
					// After the slide the new frame sits at x = 0 and the old one has moved out to
					// x = -1920.
					Assert.Equal( 0f, game.Find( "RootMain/" + frames[i] ).transform.localPosition.x );
					Assert.Equal( -1920f, game.Find( "RootMain/" + old ).transform.localPosition.x );
					old = frames[i];
				}

				// A tap while the tab is still sliding is ignored.
				game.Tap( "RootMain", "OnClickGame", game.Find( TABS + "2_slot" ) );
				// Taps one frame after the previous tap, while the slot frame is still sliding in,
				// so this tap must be ignored.
				game.Tap( "RootMain", "OnClickGame", game.Find( TABS + "4_bingo" ) );
				game.Wait( 0.5f );
				Assert.True( On( TABS + "2_slot/on" ) );
				Assert.False( On( TABS + "4_bingo/on" ) );
			}
		}

		[Fact]
		public void The_menu_bar_slides_and_its_popups_open_new_mail_first_and_reset_the_menu_when_closed()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				game.Tap( "RootMain", "OnClickOpen" );
				game.Wait( 0.5f );
				// The first tap moves the menu to y = -352 and hides the new-mail mark; the second
				// brings it back to y = -250 with the mark shown.
				Assert.Equal( -352f, game.Find( COMMON + "/Menu" ).transform.localPosition.y );
				Assert.False( On( MENUS + "1_mail/new" ) );
				game.Tap( "RootMain", "OnClickOpen" );
				game.Wait( 0.5f );
				Assert.Equal( -250f, game.Find( COMMON + "/Menu" ).transform.localPosition.y );
				Assert.True( On( MENUS + "1_mail/new" ) );   // the welcome mails

				string[] menus = { "1_mail", "2_daily", "3_shop", "4_option" };
				string[] frames = { "FrameModalMail", "FrameModalDaily", "FrameModalShop", "FrameModalOption" };
				for( int i = 0; i < menus.Length; i++ )
				{
					// Each popup is opened twice, to show that the back key both closes it and
					// clears its menu button's lit state every time.
					for( int again = 0; again < 2; again++ )
					{
						game.Menu( menus[i] );
						Assert.True( On( "RootMain/" + frames[i] ) );
						Assert.True( On( MENUS + menus[i] + "/on" ) );
						Back( game );
						Assert.False( On( "RootMain/" + frames[i] ) );
						Assert.False( On( MENUS + menus[i] + "/on" ) );
					}
				}
				// Opening the mail popup has used up the new-mail mark.
				Assert.False( On( MENUS + "1_mail/new" ) );

				// The shop shortcut lights the shop's menu button as well.
				game.Tap( "RootMain", "OnClickShop" );
				Assert.True( On( MENUS + "3_shop/on" ) );
				Back( game );

				game.Tap( "RootMain", "OnRoulletShow" );
				Assert.True( On( "RootMain/FrameModalRoullet" ) );
				Back( game );
				game.Tap( "RootMain", "OnClickHelp" );
				Assert.True( On( "RootMain/FrameModalHelp" ) );
				Back( game );

				// A mail that came after the start is counted in the lobby (mailBox.php 3) and loaded first (mailBox.php 0).
				Mail mail = game.Server.State.AddMail( game.User, "Gift", 1, 7000 );
				ToLobby( game );
				Assert.True( On( MENUS + "1_mail/new" ) );
				game.Menu( "1_mail" );
				Assert.True( mail.Delivered );
				Assert.Contains( UserData.instance.m_listMailData, m => m.idx == mail.Idx );
				Assert.True( On( "RootMain/FrameModalMail" ) );
				// The loading overlay of the mail load is gone once the popup is shown.
				Assert.False( On( "RootMain/Loading" ) );
				Assert.False( On( MENUS + "1_mail/new" ) );
			}
		}

		[Fact]
		public void The_top_bar_counts_the_money_up_and_follows_cash_tickets_and_level()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				// SetMoney adds 50,000 to the default 100,000; the label counts toward 150,000.
				UserData.instance.SetMoney( 50000 );
				UserData.instance.mCash = 3;
				UserData.instance.m_ticket = 0;
				UserData.instance.SetExp( 30f );
				View.Notify( NOTIFICATION_TYPE.UpdateUserInfo );
				View.Notify( NOTIFICATION_TYPE.RoulletMenuAni );
				game.Wait( 0.2f );
				long counting = long.Parse( game.Label( COMMON + "/label_gold" ).Replace( ",", "" ) );
				// After 0.2 seconds the count lies strictly between the old and the new amount, so
				// it is animated and not set at once.
				Assert.InRange( counting, 100001, 149999 );
				game.Wait( 0.5f );
				Assert.Equal( "150,000", game.Label( COMMON + "/label_gold" ) );
				Assert.Equal( "3", game.Label( COMMON + "/label_cash" ) );
				Assert.Equal( "0", game.Label( COMMON + "/label_ticket" ) );
				// 30 exp out of the 100 needed for level 2 fills the level bar to 0.3.
				Assert.Equal( 0.3f, game.Find( COMMON + "/sprite_level" ).GetComponent<UISprite>().fillAmount, 3 );

				Assert.False( On( MENUS + "2_daily/new" ) );
				// Mission 2 counting once makes a daily reward ready, which shows the daily menu's
				// new mark.
				UserData.instance.AddDailyMissionCount( 2 );   // a derby race won: its daily reward is ready
				View.Notify( NOTIFICATION_TYPE.UpdateMenuInfo );
				Assert.True( On( MENUS + "2_daily/new" ) );

				UISprite roullet = game.Find( COMMON + "/RoulletMenu/BtnRoullet/Background1" ).GetComponent<UISprite>();
				Assert.Equal( "[DV]menu_btn(3)-1[btn]roullet_3-on_nomal", roullet.spriteName );   // cash only
				UserData.instance.mCash = 0;
				UserData.instance.m_ticket = 2;
				View.Notify( NOTIFICATION_TYPE.RoulletMenuAni );
				game.Wait( 1f );
				// With no cash and two tickets, the roulette button shows another sprite and stays
				// on it after a second.
				Assert.Equal( "[DV]menu_btn(3)-1[btn]roullet_4-on_nomal", roullet.spriteName );   // tickets only, no longer switching
			}
		}

		[Fact]
		public void Exp_reaching_the_next_level_pays_the_level_up_and_asks_once_for_a_rating()
		{
			using( GameSession game = new GameSession() )
			{
				const string LEVELUP = "RootMain/FrameModalLevelUp", EVALUATE = "RootMain/FrameModalEvaluate";
				game.StartToMain();
				// 9 derby bets at 10 exp each make 90, still short of the 100 needed for level 2.
				View.ApplyExp( GameType.Derby, 9 );   // 10 exp a derby bet in Bronze; level 2 from 100
				game.Wait( 0.5f );
				Assert.Equal( "1", game.Label( COMMON + "/label_level" ) );
				Assert.False( On( LEVELUP ) );

				// One more bet reaches 100: level 2 on screen and on the server, and a $2,000
				// reward that brings 100,000 to 102,000 when collected.
				View.ApplyExp( GameType.Derby );
				game.Wait( 1.5f );
				Assert.Equal( "2", game.Label( COMMON + "/label_level" ) );
				Assert.Equal( 2, game.User.Level );
				Assert.True( On( LEVELUP ) );
				Assert.Equal( "$2,000", game.Label( LEVELUP + "/contents/label_win_reward" ) );
				game.Tap( LEVELUP, "OnClickCollect" );
				Assert.Equal( 102000, UserData.instance.mMoney );

				Assert.True( On( EVALUATE ) );
				// The fifth star is item_4; the stored rating is 5, and confirming opens the store
				// URL.
				game.Tap( EVALUATE, "OnPressStars", game.Find( EVALUATE + "/contents/items/item_4" ) );
				Assert.True( On( EVALUATE + "/contents/items/item_4" ) );
				game.Tap( EVALUATE, "OnConfirm" );
				Assert.Equal( 5, PlayerPrefs.GetInt( UserData.LOCAL_EVALUATE_INDEX ) );
				Assert.Contains( GameDebug.GOOGLEPLAY_URL, Host.OpenedUrls );

				// Level 3 from 300: the popup pays by itself after 10 s, and the rating is not asked again.
				View.ApplyExp( GameType.Derby, 20 );
				game.Wait( 11f );
				Assert.False( On( LEVELUP ) );
				Assert.Equal( 105000, UserData.instance.mMoney );
				Assert.False( On( EVALUATE ) );
			}
		}

		[Fact]
		public void Need_money_refills_three_times_then_leads_to_the_shop()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				// Adding the negative of the balance brings the money to zero.
				UserData.instance.SetMoney( -UserData.instance.mMoney );
				// One more round than the refill limit, so the last need for money finds no refill
				// left.
				for( int refill = 1; refill <= GameDefine.REFILL_MONEY_COUNT + 1; refill++ )
				{
					long before = UserData.instance.mMoney;
					// Asks for 1,000,000 for the slot; a zero balance plus a refill is still
					// short, so the alert follows each time.
					View.Notify( NOTIFICATION_TYPE.NeedMoney, "slot", 1000000L );
					game.Wait( 0.5f );
					if( refill <= GameDefine.REFILL_MONEY_COUNT )
					{
						Assert.Equal( refill, game.User.RechargeCount );
						game.Tap( "RootMain/FrameModalRefill", "OnClickCollect" );
						// Collecting adds exactly one refill amount, and the server's recharge
						// count rises by one each round.
						Assert.Equal( before + GameDefine.REFILL_MONEY_AMOUNT, UserData.instance.mMoney );
						game.Wait( 0.5f );
					}
					else
					{
						// With the refills used up, no refill popup opens and the money stays the
						// same.
						Assert.False( On( "RootMain/FrameModalRefill" ) );
						Assert.Equal( before, UserData.instance.mMoney );
					}
					Assert.Equal( StringTable.ALERT_NOTENOUGH_MONEY_DECIDE, Alert( game ) );
					if( refill <= GameDefine.REFILL_MONEY_COUNT )
						game.Tap( ALERT, "OnCancel" );
				}
				// The last round does not add to the server's count, so it stays at the limit.
				Assert.Equal( GameDefine.REFILL_MONEY_COUNT, game.User.RechargeCount );

				game.Tap( ALERT, "OnConfirm" );   // with cash, to the gold tab of the shop
				game.Wait( 0.5f );
				Assert.True( On( "RootMain/FrameModalShop/scrollViewGold" ) );
				Assert.True( On( MENUS + "3_shop/on" ) );
			}
		}

		[Fact]
		public void Back_from_the_background_resyncs_the_money_behind_the_loading()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				// 5,000 added locally (105,000 in all) that the server does not have yet.
				UserData.instance.SetMoney( 5000 );   // a win not synced yet
				// A refused request on resume leaves the loading overlay up with the retry alert,
				// until requests are accepted again and retry is confirmed.
				game.Server.RefuseRequests = true;
				Host.Pause( true );
				Host.Step();
				Host.Pause( false );
				game.Wait( 0.5f );
				Assert.True( On( "RootMain/Loading" ) );
				Assert.Equal( StringTable.ALERT_RETRY, Alert( game ) );

				game.Server.RefuseRequests = false;
				game.Tap( ALERT, "OnConfirm" );
				game.Wait( 0.5f );
				Assert.False( On( "RootMain/Loading" ) );
				// The retried sync brings the server up to the local 105,000.
				Assert.Equal( 105000, game.User.Money );
			}
		}

		[Fact]
		public void Deep_links_reach_the_rooms_tabs_and_popups_they_name()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				ToLobby( game );
				// A deep link from the lobby enters the game room and opens the tab it names.
				View.EnterView( ENTER_VIEW_TYPE.SLOT_GAME );
				game.Wait( 1f );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.True( On( TABS + "2_slot/on" ) );

				View.EnterView( ENTER_VIEW_TYPE.BINGO_GAME );
				game.Wait( 0.5f );
				Assert.True( On( TABS + "4_bingo/on" ) );

				View.EnterView( ENTER_VIEW_TYPE.DAILY_POPUP );
				game.Wait( 0.5f );
				Assert.True( On( MENUS + "2_daily/on" ) );

				// The first daily mission moves to the derby (its enterViewType) and closes the popup.
				game.Tap( "RootMain/FrameModalDaily/scrollView/grid/PrefabItem(Clone)", "OnClickMove" );
				game.Wait( 0.5f );
				Assert.False( On( "RootMain/FrameModalDaily" ) );
				Assert.True( On( TABS + "1_derby/on" ) );

				View.EnterView( ENTER_VIEW_TYPE.ROULETTE_POPUP );
				Assert.True( On( "RootMain/FrameModalRoullet" ) );

				View.EnterView( ENTER_VIEW_TYPE.LOBBY_ROOM );
				game.Wait( 1f );
				Assert.True( RootData.instance.isLobbyRoom );
				// Going back to the game room from the lobby reopens the derby tab, the one last
				// shown.
				View.EnterView( ENTER_VIEW_TYPE.GAME_ROOM );
				game.Wait( 1f );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.True( On( TABS + "1_derby/on" ) );
			}
		}
	}
}
