/*
 * Drives the slot tab through a GameSession: a spin's stake, reels, payout, logs and events, the
 * refusal when money is short, which lines pay for how many lines are bet, the pay table, and the
 * high-low double-up. Deal fills the machine's list of drawn grids with one chosen grid, so the
 * next spins land on known symbols. SetLines taps until the line label reads the wanted count, and
 * Spin taps and waits for the reels to stop before reading the result. NextRoll seeds
 * UnityEngine.Random so the double-up's next roll falls in a chosen band. WinSpin and Guess chain
 * these into a won spin followed by a guess of "up".
 */
using System.IO;
using System.Linq;
using GameServer;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 7: the slot tab, its spin and the high-low double-up.</summary>
	public class SlotTests
	{
		const string SLOT = "RootMain/FrameSubSlot";
		const string HIGHLOW = SLOT + "/HighLowMachine";

		// symbols[reel, row], row 0 the top: no line of this grid pays.
		static int[,] Blank() { return new int[,] { { 1, 2, 3 }, { 2, 3, 1 }, { 1, 2, 3 } }; }

		// The cells (reel, row) of each line type of SlotMachine.Gernerate: middle, top, bottom, two crosses.
		static readonly int[][] LINE_ROWS = { new[] { 1, 1, 1 }, new[] { 0, 0, 0 }, new[] { 2, 2, 2 }, new[] { 0, 1, 2 }, new[] { 2, 1, 0 } };

		/// <summary>
		/// Starts the game and opens the slot tab through the "2_slot" games button.
		/// </summary>
		static FrameSubSlot OpenSlot( GameSession game )
		{
			game.StartToMain();
			game.Tap( "RootMain", "OnClickGame", game.Find( "RootMain/CommonView/button_games/2_slot" ) );
			game.Wait( 1f );
			return game.Find( SLOT ).GetComponent<FrameSubSlot>();
		}

		static SlotMachine Machine( GameSession game ) { return game.Find( SLOT + "/SlotMachine" ).GetComponent<SlotMachine>(); }

		/// <summary>Makes the next spins draw this grid (the machine keeps 11 drawn grids and takes the first).</summary>
		static void Deal( GameSession game, int[,] symbols )
		{
			// The list is cleared first, so no previously drawn grid is taken before the chosen
			// one.
			SlotMachine machine = Machine( game );
			machine.m_slotTileDataList.Clear();
			// Adds SLOT_DATA_COUNT + 1 entries, all sharing the same symbols array.
			for( int i = 0; i <= SlotMachine.SLOT_DATA_COUNT; ++i )
				machine.m_slotTileDataList.Add( new SlotTileData { symbols = symbols } );
		}

		static void SetLines( GameSession game, int lines )
		{
			// Taps OnClickLine from whatever count is shown until the label equals the wanted
			// count.
			while( game.Label( SLOT + "/label_line" ) != lines.ToString() )
				game.Tap( SLOT, "OnClickLine" );
		}

		static SlotResultData Spin( GameSession game )
		{
			game.Tap( SLOT, "OnClickSpin" );
			game.Wait( 3f );   // the reels stop after 35 ticks of 0.06 s and the result shows 0.4 s later
			return Machine( game ).m_slotResultData;
		}

		/// <summary>Makes the next high-low roll (Random.Range(0, 1) in HighLowMachine.Initialize) fall in [from, to).</summary>
		static void NextRoll( float from, float to )
		{
			// Tries seeds 0, 1, 2 and so on, drawing once after each. The first seed whose draw
			// lies in [from, to) is set again, so the game's own next draw repeats that value. The
			// loop ends only when a seed is found.
			for( int seed = 0; ; ++seed )
			{
				Random.InitState( seed );
				float value = Random.Range( 0.0f, 1.0f );
				if( value >= from && value < to )
				{
					Random.InitState( seed );
					return;
				}
			}
		}

		/// <summary>Wins a spin of 100 x 1 line on the middle row 1-1-1 (pay 10): 1,000 held.</summary>
		static void WinSpin( GameSession game )
		{
			// Row 1 of each reel is the middle row. With one line and a bet of 100, a pay of 10
			// gives 100 × 10 = 1000.
			int[,] grid = Blank();
			grid[0, 1] = grid[1, 1] = grid[2, 1] = 1;
			Deal( game, grid );
			SetLines( game, 1 );
			Assert.Equal( 1000, Spin( game ).reward );
		}

		/// <summary>The rank (1 to 13) that a high-low card shows (sprite card_{suit * 13 + rank - 1}).</summary>
		static int Rank( GameSession game, string card )
		{
			// Substring( 5 ) drops "card_" and keeps the number. For example, card_14 gives 14 %
			// 13 + 1 = 2.
			return int.Parse( game.Find( HIGHLOW + "/" + card + "/Front" ).GetComponent<UISprite>().spriteName.Substring( 5 ) ) % 13 + 1;
		}

		static string Guess( GameSession game, float from, float to )
		{
			NextRoll( from, to );
			game.Tap( SLOT, "OnClickDouble" );
			game.Wait( 0.5f );
			game.Tap( SLOT, "OnClickUp" );
			// The message is read before the wait, because after a loss the high-low machine
			// closes.
			string message = game.Label( HIGHLOW + "/label_message" );
			game.Wait( 2.5f );
			return message;
		}

		[Fact]
		public void A_spin_takes_the_stake_rolls_the_reels_and_the_payout_pays_the_reward()
		{
			using( GameSession game = new GameSession() )
			{
				FrameSubSlot slot = OpenSlot( game );
				// Five lines at a bet of 100 make a total stake of 500.
				SetLines( game, 5 );
				Assert.Equal( "100", game.Label( SLOT + "/label_bet" ) );
				Assert.Equal( "500", game.Label( SLOT + "/label_total_bet" ) );
				int[,] grid = Blank();
				// Three 4s on the top row pay 100 per line: 100 × 100 = 10,000.
				grid[0, 0] = grid[1, 0] = grid[2, 0] = 4;
				Deal( game, grid );
				long before = UserData.instance.mMoney;
				double exp = UserData.instance.mExp;

				// The stake leaves the client's money at the tap. The reels are still turning at
				// 1.5 s and have stopped by 4 s.
				game.Tap( SLOT, "OnClickSpin" );
				Assert.True( slot.isPlaying );
				Assert.Equal( before - 500, UserData.instance.mMoney );
				game.Wait( 1.5f );
				Assert.True( slot.isPlaying );
				game.Wait( 2.5f );
				Assert.False( slot.isPlaying );

				SlotResultData result = Machine( game ).m_slotResultData;
				Assert.Equal( 100 * 100, result.reward );
				Assert.Equal( "10,000", game.Label( SLOT + "/label_win" ) );
				// Each tile shows its grid symbol, and only the top-row tiles play the winning
				// animation.
				for( int reel = 0; reel < 3; ++reel )
					for( int row = 0; row < 3; ++row )
					{
						SlotTile tile = SlotMachine.GetTileToIndex( reel, SlotMachine.m_StartIndexY + row );
						Assert.Equal( "slot_symbol_0_" + grid[reel, row], tile.transform.FindChild( "sprite" ).GetComponent<UISprite>().spriteName );
						Assert.Equal( row == 0, tile.transform.FindChild( "animation_correct" ).gameObject.activeSelf );
					}
				Assert.Equal( 1, UserData.instance.GetDailyData( 3 ).count );
				Assert.Equal( 1, UserData.instance.GetDailyData( 4 ).count );
				Assert.True( UserData.instance.mExp > exp );

				// Payout adds the reward to the client's money and clears the win label.
				game.Tap( SLOT, "OnClickPayout" );
				Assert.Equal( before - 500 + result.reward, UserData.instance.mMoney );
				Assert.Equal( "0", game.Label( SLOT + "/label_win" ) );
				// The server's money matches only after SyncMoneyData sends it.
				UserData.instance.SyncMoneyData( null );
				game.Wait( 1f );
				Assert.Equal( before - 500 + result.reward, game.User.Money );
				// The game log sent after the money: one spin of 500 won and paid 10,000.
				Assert.Equal( new long[] { 1, 500, 1, 10000 }, new[] { "slot_play_count", "slot_use_gold", "slot_win", "slot_get_gold" }.Select( k => game.User.GameLog[k] ) );
				// The bet event carries -500 and the result event 10000 in ch_rs1. Both share one
				// game_id.
				JsonData[] sway = { game.Events( "slot_bet" ).Single(), game.Events( "slot_result" ).Single() };
				Assert.Equal( new[] { "-500", "10000" }, sway.Select( e => (string)e["params"]["ch_rs1"] ) );
				Assert.Equal( "500", (string)sway[1]["params"]["bet_total"] );
				Assert.Equal( (string)sway[0]["params"]["game_id"], (string)sway[1]["params"]["game_id"] );

				// The bet chosen is kept for the next visit.
				game.Tap( SLOT, "OnClickBet" );
				// Leaves for video poker and comes back. One OnClickBet raised the bet from 100 to
				// 200, and the raised bet is still shown.
				game.Tap( "RootMain", "OnClickGame", game.Find( "RootMain/CommonView/button_games/5_videopoker" ) );
				game.Wait( 1f );
				game.Tap( "RootMain", "OnClickGame", game.Find( "RootMain/CommonView/button_games/2_slot" ) );
				game.Wait( 1f );
				Assert.Equal( "200", game.Label( SLOT + "/label_bet" ) );
			}
		}

		[Fact]
		public void A_double_up_win_doubles_the_win_keeps_the_best_streak_and_collect_pays_it()
		{
			using( GameSession game = new GameSession() )
			{
				OpenSlot( game );
				long before = UserData.instance.mMoney;
				WinSpin( game );

				// With row 0's bands (draw below 0.1, win below 0.55), a roll in [0.2, 0.5) wins.
				NextRoll( 0.2f, 0.5f );
				game.Tap( SLOT, "OnClickDouble" );
				game.Wait( 0.5f );
				// While a guess is pending, the payout button is disabled and tapping it pays
				// nothing: money stays at before - 100.
				Assert.False( game.Find( HIGHLOW + "/ButtonPanel/button_payout" ).GetComponent<UIButton>().enabled );
				game.Tap( SLOT, "OnClickPayout" );
				Assert.Equal( before - 100, UserData.instance.mMoney );

				game.Tap( SLOT, "OnClickUp" );
				Assert.Equal( "WIN", game.Label( HIGHLOW + "/label_message" ) );
				// Guessing up wins when card_0 outranks card_1.
				Assert.True( Rank( game, "card_0" ) > Rank( game, "card_1" ) );
				game.Wait( 2.5f );
				// The held 1,000 doubles to 2,000 and the best streak of 1 is saved in
				// PlayerPrefs.
				Assert.Equal( "2,000", game.Label( SLOT + "/label_win" ) );
				Assert.True( game.Find( HIGHLOW + "/ButtonPanel/button_payout" ).GetComponent<UIButton>().enabled );
				Assert.Equal( 1, PlayerPrefs.GetInt( "slot_highlow_best", 0 ) );
				Assert.Equal( 1, UserData.instance.GetDailyData( 5 ).count );

				// Collecting pays the 2,000, closes the high-low machine and updates the double-up
				// log counters.
				game.Tap( SLOT, "OnClickPayout" );
				Assert.Equal( before - 100 + 2000, UserData.instance.mMoney );
				Assert.False( game.Find( HIGHLOW ).activeSelf );
				LogData log = GameLogManager.instance.data;
				Assert.Equal( new long[] { 1, 1, 0, 1, 2000 }, new[] { log.slot_double, log.slot_double_win, log.slot_double_fail, log.slot_double_check_out, log.slot_get_gold } );
			}
		}

		[Fact]
		public void A_double_up_loss_loses_the_win()
		{
			using( GameSession game = new GameSession() )
			{
				FrameSubSlot slot = OpenSlot( game );
				long before = UserData.instance.mMoney;
				WinSpin( game );

				// A roll of 0.6 or more is past 0.55, so the guess loses and the held 1,000 is
				// gone.
				Assert.Equal( "LOSE", Guess( game, 0.6f, 1f ) );
				Assert.True( Rank( game, "card_0" ) < Rank( game, "card_1" ) );
				Assert.Equal( before - 100, UserData.instance.mMoney );
				Assert.Equal( "0", game.Label( SLOT + "/label_win" ) );
				Assert.False( game.Find( HIGHLOW ).activeSelf );
				Assert.Equal( 0, PlayerPrefs.GetInt( "slot_highlow_best", 0 ) );
				Assert.Equal( 0, UserData.instance.GetDailyData( 5 ).count );
				Assert.False( slot.isPlaying );
				LogData log = GameLogManager.instance.data;
				Assert.Equal( new long[] { 1, 0, 1, 0 }, new[] { log.slot_double, log.slot_double_win, log.slot_double_fail, log.slot_get_gold } );
			}
		}

		[Fact]
		public void Not_enough_money_for_the_stake_asks_for_money_and_spins_nothing()
		{
			// 300 cannot cover the 500 stake of five lines at 100. The refill modal opens, no
			// result is drawn and no daily count is added.
			using( GameSession game = new GameSession( new GameServerSettings { StartMoney = 300 } ) )
			{
				FrameSubSlot slot = OpenSlot( game );
				SetLines( game, 5 );
				game.Tap( SLOT, "OnClickSpin" );
				game.Wait( 2f );

				Assert.Equal( 300, UserData.instance.mMoney );
				Assert.False( slot.isPlaying );
				Assert.Null( Machine( game ).m_slotResultData );
				Assert.True( game.Find( "RootMain/FrameModalRefill" ).activeSelf );
				Assert.Equal( 0, UserData.instance.GetDailyData( 3 ).count );
			}
		}

		/// <summary>Line type k (middle, top, bottom, cross, cross) pays only when more than k lines are bet.</summary>
		[Fact]
		public void Each_line_pays_only_when_the_lines_bet_reach_it()
		{
			using( GameSession game = new GameSession() )
			{
				OpenSlot( game );
				// For each line type, three 4s are placed on that line's cells. With type + 1
				// lines bet, that line alone pays 10,000, and its cells are reported as rows
				// offset by m_StartIndexY.
				for( int type = 0; type < 5; ++type )
				{
					int[,] grid = Blank();
					for( int reel = 0; reel < 3; ++reel )
						grid[reel, LINE_ROWS[type][reel]] = 4;
					Deal( game, grid );

					SetLines( game, type + 1 );
					SlotResultData paid = Spin( game );
					Assert.Equal( 100 * 100, paid.reward );
					Assert.Equal( new[] { type }, paid.correctTileList.Keys );
					for( int reel = 0; reel < 3; ++reel )
						Assert.Equal( SlotMachine.m_StartIndexY + LINE_ROWS[type][reel], paid.correctTileList[type][reel] );
					game.Tap( SLOT, "OnClickPayout" );

					// With one line fewer, the same grid pays 0. Type 0 has no smaller count to
					// try.
					if( type > 0 )
					{
						SetLines( game, type );
						Assert.Equal( 0, Spin( game ).reward );
					}
				}
			}
		}

		/// <summary>The middle line pays the first row of SlotPayTableData that its symbols match (-1 any symbol).</summary>
		[Fact]
		public void A_line_pays_the_bet_times_the_first_matching_pay_row()
		{
			using( GameSession game = new GameSession() )
			{
				OpenSlot( game );
				SetLines( game, 1 );
				// pays[i] is the multiple of the 100 bet expected for middles[i]. For example,
				// 5-5-5 gives 500 × 100 = 50,000, while 0-4-0 and 4-4-3 pay nothing.
				int[][] middles = { new[] { 5, 5, 5 }, new[] { 3, 3, 3 }, new[] { 0, 0, 0 }, new[] { 0, 0, 4 }, new[] { 0, 4, 0 }, new[] { 4, 4, 3 } };
				int[] pays = { 500, 50, 5, 3, 0, 0 };
				for( int i = 0; i < middles.Length; ++i )
				{
					int[,] grid = Blank();
					for( int reel = 0; reel < 3; ++reel )
						grid[reel, 1] = middles[i][reel];
					Deal( game, grid );
					long before = UserData.instance.mMoney;

					Assert.Equal( 100L * pays[i], Spin( game ).reward );
					game.Tap( SLOT, "OnClickPayout" );
					Assert.Equal( before - 100 + 100L * pays[i], UserData.instance.mMoney );
					// The wait lets the win label reset to "0" before the next round.
					game.Wait( 1f );
					Assert.Equal( "0", game.Label( SLOT + "/label_win" ) );
				}
			}
		}

		/// <summary>
		/// HighLowMachine.Initialize rolls once in [0, 1] against the SlotDoublePayTableData row of the
		/// streak: below tie a draw, below tie + win a win, else a loss (row 0: 0.1 / 0.45).
		/// </summary>
		[Theory]
		[InlineData( 0.09f, 0.1f, "DRAW" )]
		[InlineData( 0.1f, 0.11f, "WIN" )]
		[InlineData( 0.55f, 0.56f, "LOSE" )]
		public void The_high_low_roll_falls_in_the_bands_of_the_streak_row( float from, float to, string outcome )
		{
			using( GameSession game = new GameSession() )
			{
				OpenSlot( game );
				WinSpin( game );

				// Against row 0: a roll of 0.09 is below 0.1, a draw; 0.1 is at the tie edge, a
				// win; 0.55 reaches 0.1 + 0.45, a loss.
				Assert.Equal( outcome, Guess( game, from, to ) );
			}
		}
	}
}
