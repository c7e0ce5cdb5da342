using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 5: the lobby and its class rooms, the game tabs, the menu bar and top bar, and progression.</summary>
	public class LobbyTests
	{
		const string COMMON = "RootMain/CommonView";
		const string LOBBY = "RootMain/FrameMainLobbyRoom";
		const string ALERT = "RootMain/FrameModalAlert";

		static RootView View => RootData.instance.m_RootView;

		static bool Active( GameSession game, string path ) { GameObject go = game.Find( path ); return go != null && go.activeInHierarchy; }

		/// <summary>A lock panel is set on its frame whether the frame is shown or not.</summary>
		static bool Locked( GameSession game, string frame ) { return game.Find( "RootMain/" + frame + "/panel_lock" ).activeSelf; }

		static void ToLobby( GameSession game )
		{
			game.Tap( "RootMain", "OnClickHome" );
			game.Wait( 1f );
			Assert.True( RootData.instance.isLobbyRoom );
		}

		static void EnterRoom( GameSession game, int classType )
		{
			game.Tap( LOBBY, "OnClickClassRoom", game.Find( LOBBY + "/contents_class/class_" + classType ) );
			game.Wait( 1.5f );
		}

		static void Tab( GameSession game, string tab )
		{
			game.Tap( "RootMain", "OnClickGame", game.Find( COMMON + "/button_games/" + tab ) );
			game.Wait( 0.5f );
		}

		static void Menu( GameSession game, string menu ) { game.Tap( "RootMain", "OnClickMenu", game.Find( COMMON + "/button_menus/" + menu ) ); }

		[Fact]
		public void Home_and_the_back_key_go_to_the_lobby_and_a_room_leads_back_with_the_menu_bar()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				ToLobby( game );

				Assert.Equal( Scene.LOBBY, RootData.instance.m_currentScene );
				Assert.False( Active( game, COMMON + "/button_games" ) );
				Assert.True( Active( game, LOBBY + "/FacebookLoginButton" ) );
				Assert.Equal( StringTable.LOBBY_ROOM_ENTER_DESCRIPT, game.Label( LOBBY + "/EnterDescriptLabel" ) );
				Assert.False( Active( game, LOBBY + "/contents_class/class_0/contents/sprite_lock" ) );
				string[] limits = { "1M", "10M", "100M", "1B" };
				for( int i = 1; i < 5; i++ )
				{
					Assert.True( Active( game, LOBBY + "/contents_class/class_" + i + "/contents/sprite_lock" ) );
					Assert.Equal( limits[i - 1], game.Label( LOBBY + "/contents_class/class_" + i + "/contents/label_limit" ) );
				}

				EnterRoom( game, 0 );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.Equal( Scene.GAME, RootData.instance.m_currentScene );
				Assert.True( Active( game, COMMON + "/button_games" ) );
				// The menu bar can be closed again in the game room (button_open was left hidden by the lobby).
				Assert.True( Active( game, COMMON + "/button_open" ) );
				game.Tap( "RootMain", "OnClickOpen" );
				game.Wait( 0.5f );
				Assert.Equal( -805f, game.Find( COMMON + "/UpMenu/Left" ).transform.localPosition.x );

				Host.PressKey( KeyCode.Escape );
				game.Wait( 0.5f );
				Assert.Equal( StringTable.ALERT_BACK_LOBBY_ESC, game.AlertMessage( "RootMain" ) );
				game.Tap( ALERT, "OnConfirm" );
				game.Wait( 1f );
				Assert.True( RootData.instance.isLobbyRoom );

				Host.PressKey( KeyCode.Escape );
				game.Wait( 0.5f );
				Assert.Equal( StringTable.ALERT_GAME_QUIT, game.AlertMessage( "RootMain" ) );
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
				Assert.True( Active( game, COMMON + "/button_games/2_slot/playing" ) );

				game.Tap( "RootMain", "OnClickHome" );
				game.Wait( 0.5f );
				Assert.Equal( StringTable.ALERT_BACK_LOBBY_DECIDE, game.AlertMessage( "RootMain" ) );
				game.Tap( ALERT, "OnCancel" );
				game.Wait( 6f );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.False( Active( game, COMMON + "/button_games/2_slot/playing" ) );
			}
		}

		[Fact]
		public void A_locked_room_asks_for_money_and_a_class_up_opens_it_with_its_bets_and_games()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				ToLobby( game );
				EnterRoom( game, 1 );
				Assert.True( RootData.instance.isLobbyRoom );
				Assert.Equal( StringTable.ALERT_NOTENOUGH_MONEY_DECIDE, game.AlertMessage( "RootMain" ) );
				game.Tap( ALERT, "OnCancel" );

				UserData.instance.SetMoney( 900000 );   // a win that reaches the Silver limit
				game.Wait( 0.5f );
				Assert.True( Active( game, "RootMain/FrameModalClassUp" ) );
				Assert.Equal( 1, UserData.instance.classIndex );
				Assert.False( Active( game, LOBBY + "/contents_class/class_1/contents/sprite_lock" ) );
				game.Tap( "RootMain/FrameModalClassUp", "OnClickCollect" );

				EnterRoom( game, 1 );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.Equal( 1, RootData.instance.m_currentClassType );
				Assert.Equal( "[DV]menu_btn(2)-2class_1", game.Find( COMMON + "/sprite_class" ).GetComponent<UISprite>().spriteName );
				Assert.Equal( "Silver", UserData.instance.MyClassTableData.name );
				Assert.False( Locked( game, "FrameSubVideopoker" ) );
				Assert.True( Locked( game, "FrameSubBaccarat" ) );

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
		[InlineData( 10000000, 2 )]
		[InlineData( 1000000000, 4 )]
		public void The_room_class_comes_from_the_money_and_locks_the_games_above_it( long money, int classType )
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartMoney = money } ) )
			{
				game.StartToMain();
				Assert.Equal( classType, RootData.instance.m_currentClassType );
				Assert.False( Locked( game, "FrameSubSlot" ) );
				Assert.Equal( classType < 1, Locked( game, "FrameSubVideopoker" ) );
				Assert.Equal( classType < 2, Locked( game, "FrameSubBaccarat" ) );
				Assert.Equal( classType < 3, Locked( game, "FrameSubBingo" ) );

				game.Tap( "RootMain/FrameSubDerby", "OnDoubleView" );
				Assert.Equal( classType < 1, Locked( game, "FrameSubDerby" ) );
				game.Tap( "RootMain/FrameSubDerby", "OnTrioView" );
				Assert.Equal( classType < 2, Locked( game, "FrameSubDerby" ) );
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
				string old = "FrameSubDerby";
				for( int i = 0; i < tabs.Length; i++ )
				{
					Tab( game, tabs[i] );
					Assert.True( Active( game, COMMON + "/button_games/" + tabs[i] + "/on" ) );
					Assert.True( Active( game, "RootMain/" + frames[i] ) );
					Assert.Equal( 0f, game.Find( "RootMain/" + frames[i] ).transform.localPosition.x );
					Assert.Equal( -1920f, game.Find( "RootMain/" + old ).transform.localPosition.x );
					old = frames[i];
				}

				// A tap while the tab is still sliding is ignored.
				game.Tap( "RootMain", "OnClickGame", game.Find( COMMON + "/button_games/2_slot" ) );
				game.Tap( "RootMain", "OnClickGame", game.Find( COMMON + "/button_games/4_bingo" ) );
				game.Wait( 0.5f );
				Assert.True( Active( game, COMMON + "/button_games/2_slot/on" ) );
				Assert.False( Active( game, COMMON + "/button_games/4_bingo/on" ) );
			}
		}

		[Fact]
		public void The_menu_bar_slides_and_its_popups_open_and_reset_the_menu_when_closed()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				game.Tap( "RootMain", "OnClickOpen" );
				game.Wait( 0.5f );
				Assert.Equal( -352f, game.Find( COMMON + "/Menu" ).transform.localPosition.y );
				Assert.False( Active( game, COMMON + "/button_menus/1_mail/new" ) );
				game.Tap( "RootMain", "OnClickOpen" );
				game.Wait( 0.5f );
				Assert.Equal( -250f, game.Find( COMMON + "/Menu" ).transform.localPosition.y );
				Assert.True( Active( game, COMMON + "/button_menus/1_mail/new" ) );   // the welcome mails

				string[] menus = { "1_mail", "2_daily", "3_shop", "4_option" };
				string[] frames = { "FrameModalMail", "FrameModalDaily", "FrameModalShop", "FrameModalOption" };
				for( int i = 0; i < menus.Length; i++ )
				{
					for( int again = 0; again < 2; again++ )
					{
						Menu( game, menus[i] );
						game.Wait( 0.5f );
						Assert.True( Active( game, "RootMain/" + frames[i] ) );
						Assert.True( Active( game, COMMON + "/button_menus/" + menus[i] + "/on" ) );
						Host.PressKey( KeyCode.Escape );
						game.Wait( 0.5f );
						Assert.False( Active( game, "RootMain/" + frames[i] ) );
						Assert.False( Active( game, COMMON + "/button_menus/" + menus[i] + "/on" ) );
					}
				}
				Assert.False( Active( game, COMMON + "/button_menus/1_mail/new" ) );

				game.Tap( "RootMain", "OnClickShop" );
				game.Wait( 0.5f );
				Assert.True( Active( game, "RootMain/FrameModalShop" ) );
				Menu( game, "4_option" );
				game.Wait( 0.5f );
				Assert.False( Active( game, "RootMain/FrameModalShop" ) );
				Assert.True( Active( game, "RootMain/FrameModalOption" ) );
				Host.PressKey( KeyCode.Escape );
				game.Wait( 0.5f );

				game.Tap( "RootMain", "OnRoulletShow" );
				Assert.True( Active( game, "RootMain/FrameModalRoullet" ) );
				Host.PressKey( KeyCode.Escape );
				game.Wait( 0.5f );
				game.Tap( "RootMain", "OnClickHelp" );
				Assert.True( Active( game, "RootMain/FrameModalHelp" ) );
			}
		}

		[Fact]
		public void A_new_mail_lights_the_mail_menu_and_is_loaded_before_the_popup_opens()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				Menu( game, "1_mail" );
				game.Wait( 0.5f );
				Host.PressKey( KeyCode.Escape );
				game.Wait( 0.5f );
				Assert.False( Active( game, COMMON + "/button_menus/1_mail/new" ) );

				Mail mail = game.Server.State.AddMail( game.User, "Gift", 1, 7000 );
				ToLobby( game );   // the lobby asks for the new-mail count (mailBox.php 3)
				Assert.True( Active( game, COMMON + "/button_menus/1_mail/new" ) );

				Menu( game, "1_mail" );
				game.Wait( 0.5f );
				Assert.True( mail.Delivered );
				Assert.Contains( UserData.instance.m_listMailData, m => m.idx == mail.Idx );
				Assert.True( Active( game, "RootMain/FrameModalMail" ) );
				Assert.False( Active( game, "RootMain/Loading" ) );
				Assert.False( Active( game, COMMON + "/button_menus/1_mail/new" ) );
			}
		}

		[Fact]
		public void The_top_bar_counts_the_money_up_and_follows_cash_tickets_and_level()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				UserData.instance.SetMoney( 50000 );
				UserData.instance.mCash = 3;
				UserData.instance.m_ticket = 0;
				UserData.instance.SetExp( 30f );
				View.Notify( NOTIFICATION_TYPE.UpdateUserInfo );
				View.Notify( NOTIFICATION_TYPE.RoulletMenuAni );
				game.Wait( 0.2f );
				long counting = long.Parse( game.Label( COMMON + "/label_gold" ).Replace( ",", "" ) );
				Assert.InRange( counting, 100001, 149999 );
				game.Wait( 0.5f );
				Assert.Equal( "150,000", game.Label( COMMON + "/label_gold" ) );
				Assert.Equal( "3", game.Label( COMMON + "/label_cash" ) );
				Assert.Equal( "0", game.Label( COMMON + "/label_ticket" ) );
				Assert.Equal( 0.3f, game.Find( COMMON + "/sprite_level" ).GetComponent<UISprite>().fillAmount, 3 );

				string roullet = COMMON + "/RoulletMenu/BtnRoullet/";
				Assert.Equal( "[DV]menu_btn(3)-1[btn]roullet_3-on_nomal", game.Find( roullet + "Background1" ).GetComponent<UISprite>().spriteName );
				UserData.instance.mCash = 0;
				UserData.instance.m_ticket = 2;
				View.Notify( NOTIFICATION_TYPE.RoulletMenuAni );
				game.Wait( 1f );
				Assert.Equal( "[DV]menu_btn(3)-1[btn]roullet_4-on_nomal", game.Find( roullet + "Background1" ).GetComponent<UISprite>().spriteName );
			}
		}

		[Fact]
		public void Exp_reaching_the_next_level_pays_the_level_up_and_asks_once_for_a_rating()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				View.ApplyExp( GameType.Derby, 9 );   // 10 exp a derby bet in Bronze; level 2 from 100
				game.Wait( 0.5f );
				Assert.Equal( "1", game.Label( COMMON + "/label_level" ) );
				Assert.False( Active( game, "RootMain/FrameModalLevelUp" ) );

				View.ApplyExp( GameType.Derby );
				game.Wait( 1.5f );
				Assert.Equal( "2", game.Label( COMMON + "/label_level" ) );
				Assert.Equal( 2, game.User.Level );
				Assert.True( Active( game, "RootMain/FrameModalLevelUp" ) );
				Assert.Equal( "$2,000", game.Label( "RootMain/FrameModalLevelUp/contents/label_win_reward" ) );
				game.Tap( "RootMain/FrameModalLevelUp", "OnClickCollect" );
				Assert.Equal( 102000, UserData.instance.mMoney );

				Assert.True( Active( game, "RootMain/FrameModalEvaluate" ) );
				game.Tap( "RootMain/FrameModalEvaluate", "OnPressStars", game.Find( "RootMain/FrameModalEvaluate/contents/items/item_4" ) );
				Assert.True( Active( game, "RootMain/FrameModalEvaluate/contents/items/item_4" ) );
				game.Tap( "RootMain/FrameModalEvaluate", "OnConfirm" );
				Assert.Equal( 5, PlayerPrefs.GetInt( UserData.LOCAL_EVALUATE_INDEX ) );
				Assert.Contains( GameDebug.GOOGLEPLAY_URL, Host.OpenedUrls );

				// Level 3 from 300: the popup pays by itself after 10 s, and the rating is not asked again.
				View.ApplyExp( GameType.Derby, 20 );
				game.Wait( 11f );
				Assert.False( Active( game, "RootMain/FrameModalLevelUp" ) );
				Assert.Equal( 105000, UserData.instance.mMoney );
				Assert.False( Active( game, "RootMain/FrameModalEvaluate" ) );
			}
		}

		[Fact]
		public void Need_money_refills_three_times_then_leads_to_the_shop()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				UserData.instance.SetMoney( -UserData.instance.mMoney );
				for( int refill = 1; refill <= GameDefine.REFILL_MONEY_COUNT + 1; refill++ )
				{
					long before = UserData.instance.mMoney;
					View.Notify( NOTIFICATION_TYPE.NeedMoney, "slot", 1000000L );
					game.Wait( 0.5f );
					if( refill <= GameDefine.REFILL_MONEY_COUNT )
					{
						Assert.Equal( refill, game.User.RechargeCount );
						game.Tap( "RootMain/FrameModalRefill", "OnClickCollect" );
						Assert.Equal( before + GameDefine.REFILL_MONEY_AMOUNT, UserData.instance.mMoney );
						game.Wait( 0.5f );
					}
					else
					{
						Assert.False( Active( game, "RootMain/FrameModalRefill" ) );
						Assert.Equal( before, UserData.instance.mMoney );
					}
					Assert.Equal( StringTable.ALERT_NOTENOUGH_MONEY_DECIDE, game.AlertMessage( "RootMain" ) );
					if( refill <= GameDefine.REFILL_MONEY_COUNT )
						game.Tap( ALERT, "OnCancel" );
				}
				Assert.Equal( GameDefine.REFILL_MONEY_COUNT, game.User.RechargeCount );

				game.Tap( ALERT, "OnConfirm" );   // with cash, to the gold tab of the shop
				game.Wait( 0.5f );
				Assert.True( Active( game, "RootMain/FrameModalShop/scrollViewGold" ) );
				Assert.True( Active( game, COMMON + "/button_menus/3_shop/on" ) );
			}
		}

		[Fact]
		public void Back_from_the_background_resyncs_the_money_behind_the_loading()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				UserData.instance.SetMoney( 5000 );   // a win not synced yet
				game.Server.RefuseRequests = true;
				Host.Pause( true );
				Host.Step();
				Host.Pause( false );
				game.Wait( 0.5f );
				Assert.True( Active( game, "RootMain/Loading" ) );
				Assert.Equal( StringTable.ALERT_RETRY, game.AlertMessage( "RootMain" ) );

				game.Server.RefuseRequests = false;
				game.Tap( ALERT, "OnConfirm" );
				game.Wait( 0.5f );
				Assert.False( Active( game, "RootMain/Loading" ) );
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
				View.EnterView( ENTER_VIEW_TYPE.SLOT_GAME );
				game.Wait( 1f );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.True( Active( game, COMMON + "/button_games/2_slot/on" ) );

				View.EnterView( ENTER_VIEW_TYPE.BINGO_GAME );
				game.Wait( 0.5f );
				Assert.True( Active( game, COMMON + "/button_games/4_bingo/on" ) );

				View.EnterView( ENTER_VIEW_TYPE.SHOP_GOLD_POPUP );
				game.Wait( 0.5f );
				Assert.True( Active( game, "RootMain/FrameModalShop/scrollViewGold" ) );
				View.EnterView( ENTER_VIEW_TYPE.DAILY_POPUP );
				game.Wait( 0.5f );
				Assert.False( Active( game, "RootMain/FrameModalShop" ) );
				Assert.True( Active( game, COMMON + "/button_menus/2_daily/on" ) );

				// The first daily mission moves to the derby (its enterViewType) and closes the popup.
				game.Tap( "RootMain/FrameModalDaily/scrollView/grid/PrefabItem(Clone)", "OnClickMove" );
				game.Wait( 0.5f );
				Assert.False( Active( game, "RootMain/FrameModalDaily" ) );
				Assert.True( Active( game, COMMON + "/button_games/1_derby/on" ) );

				View.EnterView( ENTER_VIEW_TYPE.ROULETTE_POPUP );
				Assert.True( Active( game, "RootMain/FrameModalRoullet" ) );

				View.EnterView( ENTER_VIEW_TYPE.LOBBY_ROOM );
				game.Wait( 1f );
				Assert.True( RootData.instance.isLobbyRoom );
				View.EnterView( ENTER_VIEW_TYPE.GAME_ROOM );
				game.Wait( 1f );
				Assert.False( RootData.instance.isLobbyRoom );
				Assert.True( Active( game, COMMON + "/button_games/1_derby/on" ) );
			}
		}
	}
}
