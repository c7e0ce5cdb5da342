/*
 * Drives the derby game of the main scene through one GameSession per test: a race's betting
 * window, the stake popup, the race itself and its payout, plus the race-detail popup and the
 * RootData helpers that pick the current race and derive trio rates. Most tests tap the same
 * handlers a player would, then run game time and read labels, user data and saved prefs. Bet
 * chains two taps and a one-second wait, so a test can assert right after it that the popup has
 * closed. Race is read afresh on each access, so a test can keep one RaceData and tell when the
 * next race replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 6: the derby's race cycle, its bets, the race and the payout.</summary>
	public class DerbyTests
	{
		/// <summary>
		/// Scene paths of the derby frame, its stake popup and the racing frame; row, popup-button
		/// and label paths are built under them.
		/// </summary>
		const string DERBY = "RootMain/FrameSubDerby";
		const string POPUP = "RootMain/FrameModalBetting";
		const string RACING = "RootMain/FrameSubRacing";

		static RaceData Race { get { return RootData.instance.m_CurrentRaceData; } }

		/// <summary>A tap on the row (a path under FrameSubDerby), then on the popup's stake button.</summary>
		static void Bet( GameSession game, string row, int stake )
		{
			// The row's own OnClickBetting opens the popup for that row; the second tap passes the
			// popup the button object of stake index stake (for example "0_BtnBetting"), and that
			// index is the same one used to read Stakes.
			game.Tap( DERBY + "/" + row, "OnClickBetting" );
			game.Tap( POPUP, "OnClickBetting", game.Find( POPUP + "/content/" + stake + "_BtnBetting" ) );
			game.Wait( 1f );
		}

		/// <summary>The stakes shown by the rows of a frame's betting board.</summary>
		static List<string> Board( GameSession game, string frame )
		{
			List<string> rows = new List<string>();
			// GetComponentsInChildren walks the hierarchy in order, so the list keeps the board's
			// row order, which the tests compare against an ordered array.
			foreach( BettingBoardListItem row in game.Find( frame + "/PanelBettingBoard/scrollView" ).GetComponentsInChildren<BettingBoardListItem>() )
				rows.Add( row.transform.FindChild( "label_bet" ).GetComponent<UILabel>().text );
			return rows;
		}

		/// <summary>
		/// The current class's stake amounts; Stakes[i] is what the popup's "i_BtnBetting" button
		/// stakes, as the money check after the bets shows.
		/// </summary>
		static int[] Stakes { get { return UserData.instance.MyClassTableData.derbyBet; } }

		[Fact]
		public void A_race_pays_the_single_on_its_winner_and_not_the_quinella_on_a_losing_pair()
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartMoney = 2000000 } ) )
			{
				game.StartToMain();
				RaceData race = Race;
				// 4059.99... must come out as 4060 further down, so the payout is rounded, not
				// truncated.
				race.result.single_ = 4.06;   // 1000 x 4.06 is 4059.99... in binary
				Assert.Equal( BettingState.Betting, RootData.instance.m_BettingState );
				Assert.True( game.Find( "RootMain/FrameSubShow" ).activeSelf );
				List<int> ranks = race.result.ranks;
				// ranks[6] and ranks[7] are a pair that finishes outside the top two; quinella
				// rows are named low_high, so the pair is put in ascending order.
				int low = Math.Min( ranks[6], ranks[7] ), high = Math.Max( ranks[6], ranks[7] );

				// Opening the popup marks the row, and closing it without a stake must clear the
				// mark and leave no bet.
				game.Tap( DERBY + "/SingleView/item_" + ranks[1], "OnClickBetting" );
				Assert.True( game.Find( DERBY + "/SingleView/item_" + ranks[1] + "/sprite_bet_on" ).activeSelf );
				game.Tap( POPUP, "OnClickClose" );
				game.Wait( 1f );
				Assert.False( game.Find( POPUP ).activeSelf );
				Assert.False( game.Find( DERBY + "/SingleView/item_" + ranks[1] + "/sprite_bet_on" ).activeSelf );
				Bet( game, "SingleView/item_" + ranks[0], 0 );
				Assert.False( game.Find( POPUP ).activeSelf );
				// With 2,000,000 the player sits in a room whose class keeps the trio view locked,
				// while the quinella view is open.
				game.Tap( DERBY, "OnTrioView" );
				Assert.Equal( StringTable.CLASS_LOCK_GOLD_TRIO, game.Label( DERBY + "/panel_lock/label_descript" ) );
				Assert.True( game.Find( DERBY + "/panel_lock" ).activeSelf );
				game.Tap( DERBY, "OnDoubleView" );
				Assert.False( game.Find( DERBY + "/panel_lock" ).activeSelf );
				Bet( game, "DoubleView/grid/item_" + low + "_" + high, 1 );

				// Money left after the single at stake index 0 and the quinella at stake index 1.
				long staked = 2000000 - Stakes[0] - Stakes[1];
				Assert.Equal( staked, UserData.instance.mMoney );
				Assert.Equal( 40f, UserData.instance.mExp );
				// Only the single counts toward the single-bet daily mission; the quinella adds
				// nothing to it.
				Assert.Equal( 1, UserData.instance.GetDailyData( (int)DailyMissionType.DAILY_MISSION_TYPE_DERBY_SINGLE ).count );
				Assert.Equal( UtilString.MoneySimpleFormat( Stakes[1] ), game.Label( DERBY + "/DoubleView/grid/item_" + low + "_" + high + "/label_bet_money" ) );
				Assert.Equal( new[] { UtilString.MoneySimpleFormat( Stakes[0] ), UtilString.MoneySimpleFormat( Stakes[1] ) }, Board( game, "RootMain/FrameSubShow" ) );
				// Bets are saved as JSON keyed first by the race's endDate, then by the row key:
				// the horse number for a single and "low_high" for a quinella, in the order they
				// were placed.
				string saved = EncryptedPlayerPrefs.GetString( UserData.LOCAL_BETTING_DATAS, "" );
				Dictionary<string, Dictionary<string, BettingData>> bets = LitJson.JsonMapper.ToObject<Dictionary<string, Dictionary<string, BettingData>>>( saved );
				Assert.Equal( new[] { ranks[0].ToString(), low + "_" + high }, bets[race.endDate.ToString()].Keys );

				// Up to 200 seconds of game time for the window to close and the race to start.
				Assert.True( Host.RunUntil( () => RootData.instance.m_BettingState == BettingState.Racing, 200f ) );
				Assert.True( game.Find( RACING ).activeSelf );
				Assert.False( game.Find( "RootMain/FrameSubShow" ).activeSelf );
				Assert.True( Host.RunUntil( () => game.Find( RACING + "/PanelNextMatch" ).activeSelf, 150f ) );
				game.Wait( 3f );

				// 1000 x 4.06 rounded; line up with the next assertion, which confirms the stake
				// index 0 amount is 1000.
				long win = 4060;
				Assert.Equal( 1000, Stakes[0] );
				// The quinella on the losing pair adds nothing, so the money is only the stakes
				// taken off plus the single's payout.
				Assert.Equal( staked + win, UserData.instance.mMoney );
				// Result rows name horses by their number minus one as an index into the race's
				// common list: the winner first, the runner-up second.
				Assert.Equal( race.raceInfo[0].common[ranks[0] - 1].hname, game.Label( RACING + "/PanelRankResult/item_0/label_name" ) );
				Assert.Equal( race.raceInfo[0].common[ranks[1] - 1].hname, game.Label( RACING + "/PanelRankResult/item_1/label_name" ) );
				Assert.Equal( UtilString.CommaFormat( win.ToString() ), game.Label( RACING + "/PanelRankResult/item_0/label_reward" ) );
				Assert.Equal( "0", game.Label( RACING + "/PanelRankResult/item_1/label_reward" ) );
				Assert.True( game.Find( RACING + "/PanelNextMatch/title_win" ).activeSelf );
				Assert.Equal( 2, Board( game, RACING ).Count );

				// Waits for a new RaceData object, not only for the betting state, so the test is
				// sure the next race has been loaded.
				Assert.True( Host.RunUntil( () => Race != race && RootData.instance.m_BettingState == BettingState.Betting, 150f ) );
				Assert.Equal( race.endDate + 300, Race.endDate );
				Assert.True( game.Find( "RootMain/FrameSubShow" ).activeSelf );
				Assert.False( game.Find( RACING ).activeSelf );
			}
		}

		/// <summary>The top three are the race's own three horses (a &lt; b &lt; c) in the order given by
		/// indices into {a, b, c}; a single on c, a quinella on b-c and a trio on a-b-c are staked with
		/// the Diamond room's 100,000,000 at 4.6, 2.3 and 89.67: rounded payouts, the trio's above int.</summary>
		[Theory]
		[InlineData( 2, 1, 0 )]
		[InlineData( 2, 0, 1 )]
		[InlineData( 1, 2, 0 )]
		[InlineData( 1, 0, 2 )]
		[InlineData( 0, 1, 2 )]
		[InlineData( 0, 2, 1 )]
		public void Each_bet_kind_wins_its_rate_times_the_stake_for_the_places_it_covers( int first, int second, int third )
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartMoney = 1000000000 } ) )
			{
				game.StartToMain();
				RaceData race = Race;
				race.result.single_ = 4.6;
				race.result.double_ = 2.3;
				race.result.triple_ = 89.67;
				// The top three horse numbers are sorted so that a < b < c matches the ascending
				// names of quinella and trio rows, then written back in the order the case asks.
				// For (2, 1, 0), c wins, b is second and a third.
				List<int> top = race.result.ranks.GetRange( 0, 3 );
				top.Sort();
				int a = top[0], b = top[1], c = top[2];
				race.result.ranks[0] = top[first];
				race.result.ranks[1] = top[second];
				race.result.ranks[2] = top[third];

				Bet( game, "SingleView/item_" + c, 4 );
				game.Tap( DERBY, "OnDoubleView" );
				Bet( game, "DoubleView/grid/item_" + b + "_" + c, 4 );
				game.Tap( DERBY, "OnTrioView" );
				Assert.False( game.Find( DERBY + "/panel_lock" ).activeSelf );
				Bet( game, "TrioView/scrollView/grid/item_" + a + "_" + b + "_" + c, 4 );

				// Three bets of 100,000,000 each take 1,000,000,000 down to 700,000,000. The trio
				// always pays, because its three horses are the top three in any order:
				// 100,000,000 x 89.67 = 8,967,000,000, which is above int.MaxValue.
				Assert.Equal( 100000000, Stakes[4] );
				long expected = 8967000000;
				// The single on c pays only when c wins, that is when first is 2.
				if( first == 2 )
					expected += 460000000;
				// The quinella b-c pays only when the first two are b and c in either order, so
				// neither index is 0. For (2, 1, 0) the total is 8,967,000,000 + 460,000,000 +
				// 230,000,000 = 9,657,000,000.
				if( first != 0 && second != 0 )
					expected += 230000000;
				Assert.Equal( 700000000, UserData.instance.mMoney );
				Assert.Equal( expected, UserData.instance.GetRaceRewardMoney( race.endDate ) );
			}
		}

		[Fact]
		public void Betting_closes_when_the_race_starts_and_is_refused_while_it_runs()
		{
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				RaceData race = Race;
				// Runs until fewer than two seconds of the window remain, so the popup is open
				// when the race starts.
				Assert.True( Host.RunUntil( () => RootData.instance.ServerTime > race.endDate - 2, 200f ) );
				game.Tap( DERBY + "/SingleView/item_1", "OnClickBetting" );
				Assert.True( game.Find( POPUP ).activeSelf );

				Assert.True( Host.RunUntil( () => RootData.instance.m_BettingState == BettingState.Racing, 5f ) );
				game.Wait( 1f );
				// The start of the race has closed the open popup on its own.
				Assert.False( game.Find( POPUP ).activeSelf );
				game.Tap( DERBY + "/SingleView/item_1", "OnClickBetting" );
				game.Wait( 0.5f );
				Assert.Equal( StringTable.ALERT_CANT_BETTING_RACING_STATE, game.AlertMessage( "RootMain" ) );
				Assert.False( game.Find( POPUP ).activeSelf );
				// No stake went through, before or after the race started.
				Assert.False( UserData.instance.isHaveBettingData( race.endDate ) );
			}
		}

		[Fact]
		public void A_stake_above_the_money_closes_the_popup_and_offers_a_refill()
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartMoney = 50 } ) )
			{
				game.StartToMain();
				// A 50 stake of money cannot cover the stake at index 0, so the popup hands over
				// to the refill popup.
				Bet( game, "SingleView/item_1", 0 );

				Assert.False( game.Find( POPUP ).activeSelf );
				Assert.True( game.Find( "RootMain/FrameModalRefill" ).activeSelf );
				// Opening the refill already counts a recharge on the server, but the money stays
				// at 50 until the refill is collected.
				Assert.Equal( 1, game.User.RechargeCount );
				Assert.Equal( 50, UserData.instance.mMoney );
				Assert.False( UserData.instance.isHaveBettingData( Race.endDate ) );
				Assert.False( game.Find( DERBY + "/SingleView/item_1/sprite_bet_on" ).activeSelf );
			}
		}

		/// <summary>A row's odds follow its rate curve (11 entries over the betting window): half way
		/// between two entries they lie half way between their odds, and at the window's end they are
		/// the race's own rate, on a device that writes decimals with a comma too.</summary>
		[Fact]
		public void The_odds_blend_the_rate_curve_between_its_entries_on_any_device_culture()
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartMoney = 1000000000 } ) )
			{
				game.StartToMain();
				RaceData race = Race;
				// Each row is paired with the race's final rate for that bet: the single on horse
				// 1, the quinella 1-2 and the trio 1-2-3.
				var rows = new (IBetRateRow row, double rate)[] {
					( game.Find( DERBY + "/SingleView/item_1" ).GetComponent<BettingSingleListItem>(), race.dividend.single_["1"] ),
					( game.Find( DERBY + "/DoubleView/grid/item_1_2" ).GetComponent<BettingDoubleListItem>(), race.dividend.double_["1"]["2"] ),
					( game.Find( DERBY + "/TrioView/scrollView/grid/item_1_2_3" ).GetComponent<BettingTrioListItem>(), race.dividend.triple_["1"]["2"]["3"] ) };
				GameSession.WithCommaDecimals( () =>
				{
					foreach( var (row, rate) in rows )
					{
						// At the end of the window (1) the row's rate must equal the race's rate
						// within a tolerance of 0.1 percent of it.
						Assert.Equal( rate, row.UpdateBetRate( 1 ), rate * 1e-3 );
						// The midpoint between two neighbouring sample points must give the
						// average of their odds, so the curve is linear between entries. For k = 0
						// the points are 0, 1/11 and 0.5/11.
						for( int k = 0; k < 10; k++ )
							Assert.Equal( ( row.UpdateBetRate( k / 11.0 ) + row.UpdateBetRate( ( k + 1 ) / 11.0 ) ) / 2, row.UpdateBetRate( ( k + 0.5 ) / 11.0 ), rate * 1e-3 );
					}
				} );
			}
		}

		[Fact]
		public void Switching_the_bet_tabs_keeps_the_odds_of_the_last_refresh()
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartMoney = 10000000 } ) )
			{
				game.StartToMain();
				// Just past a refresh (every 10 seconds of the window), so that none falls in the taps below.
				Assert.True( Host.RunUntil( () => (int)( GameDefine.BETTING_WAIT_TIME - ( Race.endDate - RootData.instance.ServerTime ) ) % 10 == 2, 15f ) );
				Func<string[]> odds = () => game.Find( DERBY + "/SingleView" ).GetComponentsInChildren<BettingSingleListItem>()
					.Select( r => r.transform.FindChild( "label_bet_rate" ).GetComponent<UILabel>().text ).ToArray();
				string[] shown = odds();
				// Switching away and back twice must not refresh or reset the single rows' odds
				// labels.
				for( int i = 0; i < 2; i++ )
				{
					game.Tap( DERBY, "OnDoubleView" );
					game.Tap( DERBY, "OnSingleView" );
				}
				Assert.Equal( shown, odds() );
			}
		}

		[Fact]
		public void A_quinella_keeps_its_rate_off_the_trio_of_the_same_horses_on_the_board()
		{
			using( GameSession game = new GameSession( new GameServerSettings { StartMoney = 10000000 } ) )
			{
				game.StartToMain();
				game.Tap( DERBY, "OnTrioView" );
				Bet( game, "TrioView/scrollView/grid/item_1_2_3", 0 );
				// GetBettingData tells the trio and the quinella apart by the number of horses
				// passed in.
				string trioRate = UserData.instance.GetBettingData( Race.endDate, 1, 2, 3 ).betRate;
				game.Tap( DERBY, "OnDoubleView" );
				Bet( game, "DoubleView/grid/item_1_2", 0 );

				// The quinella on 1-2 stores its own rate, and placing it leaves the trio's stored
				// rate unchanged.
				Assert.NotEqual( trioRate, UserData.instance.GetBettingData( Race.endDate, 1, 2 ).betRate );
				Assert.Equal( trioRate, UserData.instance.GetBettingData( Race.endDate, 1, 2, 3 ).betRate );
			}
		}

		[Fact]
		public void The_race_information_opens_the_race_detail_with_a_row_per_horse()
		{
			const string DETAIL = "RootMain/FrameModalRaceDetail";
			using( GameSession game = new GameSession() )
			{
				game.StartToMain();
				RaceData race = Race;
				// With the hint on, the winner's row shows condition icon 0 in place of its own
				// c_d.
				race.isHint = true;
				game.Tap( "RootMain/FrameSubShow", "OnClickRaceDetail" );

				Assert.Equal( "RACE " + ( race.idx + 1 ) + " - " + race.distance + "m", game.Label( DETAIL + "/label_title" ) );
				RaceDetailListItem[] rows = game.Find( DETAIL + "/scrollView/grid" ).GetComponentsInChildren<RaceDetailListItem>();
				// One row for each entered horse, in the same order as the race's common list.
				Assert.Equal( race.horseEntryCount, rows.Length );
				for( int i = 0; i < rows.Length; ++i )
				{
					RaceInfoCommonData horse = race.raceInfo[0].common[i];
					Assert.Equal( horse.h_k, rows[i].transform.FindChild( "label_style" ).GetComponent<UILabel>().text );
					Assert.Equal( "[DV]1_derby(single)-list_1condition_icon_" + ( horse.hno == race.result.ranks[0] ? 0 : horse.c_d ),
						rows[i].transform.FindChild( "sprite_condition" ).GetComponent<UISprite>().spriteName );
				}

				game.Tap( DETAIL, "OnClickClose" );
				Assert.False( game.Find( DETAIL ).activeSelf );
			}
		}

		[Theory]
		[InlineData( 8, 1.38 )]
		[InlineData( 9, 1.88 )]
		[InlineData( 10, 2.38 )]
		public void SetTripleData_derives_each_trio_rate_from_the_win_rates( int horses, double multiply )
		{
			using( new GameSession() )
			{
				// Win rates 2, 3 and 5 out of a field total of 20: weights .1, .15 and .25.
				RaceData race = new RaceData { horseEntryCount = horses, dividend = new RaceDividendData { single_ = new Dictionary<string, double>() } };
				// The result ranks are the trio 1-2-3 in another order, so the result's trio rate
				// has to be that trio's rate.
				race.result = new RaceResultData { ranks = new List<int> { 3, 1, 2 } };
				for( int i = 1; i <= horses; ++i )
					race.dividend.single_[i.ToString()] = i <= 3 ? new[] { 2.0, 3.0, 5.0 }[i - 1] : 10.0 / ( horses - 3 );

				RootData.instance.SetTripleData( race );

				// 1.9 x 10 = 19, scaled by a multiplier that rises by 0.5 for each extra horse: 19
				// x 1.38 = 26.22 for 8 horses. Compared to six decimal places.
				Assert.Equal( 1.9 * 10 * multiply, race.dividend.triple_["1"]["2"]["3"], 6 );
				Assert.Equal( 1.9 * 10 * multiply, race.result.triple_, 6 );
				int trios = 0;
				foreach( var pairs in race.dividend.triple_.Values )
					foreach( var thirds in pairs.Values )
						trios += thirds.Count;
				// One rate per unordered trio: 56, 84 and 120 trios for 8, 9 and 10 horses.
				Assert.Equal( horses * ( horses - 1 ) * ( horses - 2 ) / 6, trios );
			}
		}

		[Theory]
		[InlineData( 180, true )]
		[InlineData( 0, true )]
		[InlineData( 181, false )]
		[InlineData( -1, false )]
		public void The_current_race_is_the_one_whose_betting_window_holds_the_server_time( int endsIn, bool current )
		{
			using( new GameSession() )
			{
				RootData data = RootData.instance;
				// The server clock is set to 1,000,000, so race end dates below are offsets from
				// it.
				data.InitServerTimes( 1000000, RealTime.time );
				RaceData race = new RaceData { endDate = 1000000 + endsIn };
				// The races ending 300 seconds before and 600 seconds after lie outside the window
				// and are never chosen. The race in the middle is chosen only when it ends 0 to
				// 180 seconds from now, both bounds included.
				data.m_listRaceData = new List<RaceData> { new RaceData { endDate = 1000000 - 300 }, race, new RaceData { endDate = 1000000 + 600 } };

				Assert.Same( current ? race : null, data.GetNowRaceData() );
				data.m_listRaceData = null;   // a new list on its way from the server
				Assert.Null( data.GetNowRaceData() );
			}
		}
	}
}
