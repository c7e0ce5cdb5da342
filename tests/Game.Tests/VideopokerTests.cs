/*
 * Plays the video poker tab through its FrameSubVideopoker handlers and checks VideopokerMachine's
 * state, the money and the labels at each step. The steps are the bet, the deal, hold and draw,
 * the win or loss, the payout, and the double-up by suit or color. Tests set the hand through
 * SetHand, which rewrites the machine's suit-by-rank table, then hold all cards so the draw keeps
 * that hand. The private machine is reached by reflection. The double-up card is made predictable
 * by seeding UnityEngine's random generator before the guess. The last theory ranks hands on the
 * pay table with a machine built without the tab.
 */
using System.IO;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 8: video poker (FrameSubVideopoker, VideopokerMachine) with its double-up.</summary>
	public class VideopokerTests
	{
		const string VP = "RootMain/FrameSubVideopoker";

		/// <summary>A Silver player (class 1: base bet 1,000) on the video poker tab.</summary>
		static GameSession Open()
		{
			GameSession game = new GameSession( new GameServerSettings { StartMoney = 2000000 } );
			game.StartToMain();
			// The game button is passed as the tapped sender; two seconds let the tab open.
			game.Tap( "RootMain", "OnClickGame", game.Find( "RootMain/CommonView/button_games/5_videopoker" ) );
			game.Wait( 2f );
			Assert.Equal( "1,000", game.Label( VP + "/label_bet_amount" ) );
			return game;
		}

		/// <summary>
		/// Reads the private field machine from the tab's component on each use, so it returns
		/// whatever machine the tab holds at that moment.
		/// </summary>
		static VideopokerMachine Machine => (VideopokerMachine)typeof( FrameSubVideopoker )
			.GetField( "machine", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( Host.Find( VP ).GetComponent<FrameSubVideopoker>() );

		/// <summary>Deals, then puts A 10 J Q K of mixed suits in the hand, holds them all and draws: a straight (pay 4).</summary>
		static void DealStraight( GameSession game )
		{
			game.Tap( VP, "OnClickDeal" );
			game.Wait( 2f );
			DrawStraight( game );
		}

		static void DrawStraight( GameSession game )
		{
			// Holding all five cards keeps the set hand through the draw, so it scores as a
			// straight.
			SetHand( Machine, "AC", "10D", "JH", "QS", "KC" );
			for( int i = 0; i < VideopokerMachine.PLAYER_CARD_COUNT; i++ )
				Machine.playerHoldStateArray[i] = 1;
			game.Tap( VP, "OnClickDraw" );
			game.Wait( 3f );
			Assert.Equal( "Straight win!!!", game.Label( VP + "/label_descript" ) );
		}

		static bool Active( GameSession game, string path ) => game.Find( VP + "/" + path ).activeSelf;

		[Fact]
		public void A_hand_takes_the_bet_scores_on_the_pay_table_and_the_payout_pays_the_win()
		{
			using( GameSession game = Open() )
			{
				// One tap on bet raises the bet from 1,000 to 2,000.
				game.Tap( VP, "OnClickBet" );
				Assert.Equal( "2,000", game.Label( VP + "/label_bet_amount" ) );
				long money = UserData.instance.mMoney;
				double exp = UserData.instance.mExp;

				game.Tap( VP, "OnClickDeal" );
				game.Wait( 2f );
				// Dealing takes the 2,000 bet at once and adds 6 exp.
				Assert.Equal( money - 2000, UserData.instance.mMoney );
				Assert.Equal( exp + 6, UserData.instance.mExp );
				Assert.Equal( "Click cards to hold and then click DRAW.", game.Label( VP + "/label_descript" ) );

				DrawStraight( game );
				// Pay row 5 is the straight: its name label lights up and row 8's stays off.
				Assert.True( Active( game, "board/label_name_5" ) );
				Assert.False( Active( game, "board/label_name_8" ) );
				Assert.Equal( "8,000", game.Label( VP + "/label_winpaid" ) );   // pay 4 x 2 coins x 1,000
				// The cell for row 5 in column 1 shows the same 8,000.
				Assert.Equal( "8,000", game.Label( VP + "/board/label_bet_1_5" ) );
				Assert.True( game.Find( VP + "/button_payout" ).GetComponent<UIButton>().enabled );

				game.Tap( VP, "OnClickPayout" );
				game.Wait( 2f );
				// Payout adds the 8,000 win, a net gain of 6,000 that the gold label shows.
				Assert.Equal( money - 2000 + 8000, UserData.instance.mMoney );
				Assert.Equal( UtilString.CommaFormat( ( money + 6000 ).ToString() ), game.Label( "RootMain/CommonView/label_gold" ) );
				Assert.Equal( "0", game.Label( VP + "/label_winpaid" ) );
				Assert.True( Active( game, "button_deal" ) );

				Host.Pause( true );   // back from the background, the money goes to the server
				Host.Pause( false );
				game.Wait( 2f );
				// After the pause cycle, the server's User holds the same money: the start amount
				// plus 6,000.
				Assert.Equal( money + 6000, game.User.Money );
			}
		}

		[Fact]
		public void The_draw_keeps_the_held_cards_replaces_the_others_and_scores_the_new_hand()
		{
			using( GameSession game = Open() )
			{
				game.Tap( VP, "OnClickDeal" );
				game.Wait( 2f );
				VideopokerMachine machine = Machine;
				int[] dealt = (int[])machine.playerCardIndexArray.Clone();
				// Card 3 is tapped twice, which clears its hold again and leaves cards 1 and 4
				// held.
				foreach( int card in new[] { 1, 3, 3, 4 } )
				{
					game.Tap( VP, "OnClickHoldCard", game.Find( VP + "/cardItems/cardItem_" + card ) );
				}
				Assert.False( Active( game, "cardItems/cardItem_3/hold" ) );
				Assert.Equal( new[] { 0, 1, 0, 0, 1 }, machine.playerHoldStateArray );

				game.Tap( VP, "OnClickDraw" );
				game.Wait( 3f );
				int inHand = 0;
				// The suit-by-rank table holds each card's hand position and -1 for cards not in
				// the hand, so exactly five entries are 0 or above after the draw.
				foreach( int slot in machine.playerCardStateTable )
				{
					inHand += slot >= 0 ? 1 : 0;
				}
				Assert.Equal( 5, inHand );
				for( int i = 0; i < 5; i++ )
				{
					// Held slots keep their dealt card and every other slot gets a different one;
					// each face sprite is card_ plus the card index.
					Assert.Equal( i == 1 || i == 4, machine.playerCardIndexArray[i] == dealt[i] );
					Assert.Equal( "card_" + machine.playerCardIndexArray[i], game.Find( VP + "/cardItems/cardItem_" + i + "/Front" ).GetComponent<UISprite>().spriteName );
				}
				// checkPay, run again on the drawn hand, decides the expected state and the win at
				// one coin of 1,000.
				VideopokerPayTableData pay = machine.checkPay();
				Assert.Equal( pay == null ? VideopokerState.POKER_LOSE : VideopokerState.POKER_WIN, machine.state );
				Assert.Equal( UtilString.CommaFormat( ( pay == null ? 0 : pay.pay * 1000 ).ToString() ), game.Label( VP + "/label_winpaid" ) );
			}
		}

		[Fact]
		public void A_hand_that_pays_nothing_loses_the_bet_and_the_player_deals_again()
		{
			using( GameSession game = Open() )
			{
				long money = UserData.instance.mMoney;
				game.Tap( VP, "OnClickDeal" );
				game.Wait( 2f );
				VideopokerMachine machine = Machine;
				// No ranks match, they don't run in order and the suits are mixed; with every card
				// held, the draw keeps a hand that pays nothing.
				SetHand( machine, "2C", "5D", "9H", "JS", "KC" );
				for( int i = 0; i < VideopokerMachine.PLAYER_CARD_COUNT; i++ )
				{
					machine.playerHoldStateArray[i] = 1;
				}
				game.Tap( VP, "OnClickDraw" );
				game.Wait( 2f );

				Assert.Equal( VideopokerState.POKER_LOSE, machine.state );
				Assert.Equal( "0", game.Label( VP + "/label_winpaid" ) );
				Assert.False( game.Find( VP + "/button_payout" ).GetComponent<UIButton>().enabled );
				Assert.True( Active( game, "button_deal" ) );
				// Only the 1,000 bet was taken and nothing came back.
				Assert.Equal( money - 1000, UserData.instance.mMoney );

				// The lost hand's cards are dimmed to 0.4 gray; the next deal takes another 1,000
				// and turns them white again.
				Assert.Equal( new Color( 0.4f, 0.4f, 0.4f ), game.Find( VP + "/cardItems/cardItem_0/Front" ).GetComponent<UISprite>().color );
				game.Tap( VP, "OnClickDeal" );
				game.Wait( 2f );
				Assert.Equal( VideopokerState.POKER_DEAL, Machine.state );
				Assert.Equal( money - 2000, UserData.instance.mMoney );
				Assert.Equal( Color.white, game.Find( VP + "/cardItems/cardItem_0/Front" ).GetComponent<UISprite>().color );
			}
		}

		[Theory]
		[InlineData( "OnClickDoubleClover", "OnClickDoubleDiamond", "OnClickDoubleHeart", "OnClickOubleSpade", 4 )]
		[InlineData( "OnClickDoubleBlack", "OnClickDoubleRed", "OnClickDoubleRed", "OnClickDoubleBlack", 2 )]
		public void A_double_won_multiplies_the_win_and_the_payout_pays_it( string clover, string diamond, string heart, string spade, int times )
		{
			using( GameSession game = Open() )
			{
				long money = UserData.instance.mMoney;
				DealStraight( game );
				game.Tap( VP, "OnClickDouble" );
				game.Wait( 1f );
				Assert.True( Active( game, "doubleGame/button_heart" ) );

				// The double card is the next draw of the engine's random numbers: a guess that matches it.
				Random.InitState( 8 );
				int suit = Random.Range( 0, 4 );
				Random.InitState( 8 );
				game.Tap( VP, new[] { clover, diamond, heart, spade }[suit] );
				game.Wait( 2f );
				Assert.Equal( "card_simple_" + suit, game.Find( VP + "/doubleGame/selectCard/Front" ).GetComponent<UISprite>().spriteName );
				// The straight's 4,000 (pay 4 x 1 coin x 1,000) times 4 or 2 gives 16,000 or
				// 8,000.
				Assert.Equal( UtilString.CommaFormat( ( 4000 * times ).ToString() ), game.Label( VP + "/label_winpaid" ) );
				// Only a suit guess counts in the suit counters.
				Assert.Equal( times == 4 ? 1 : 0, GameLogManager.instance.data.video_poker_double_four_win );

				game.Tap( VP, "OnClickPayout" );
				game.Wait( 2f );
				// Net money is the start minus the 1,000 bet plus the doubled win.
				Assert.Equal( money - 1000 + 4000 * times, UserData.instance.mMoney );
				Assert.False( Active( game, "doubleGame" ) );
			}
		}

		[Theory]
		[InlineData( "OnClickDoubleDiamond", "OnClickDoubleHeart", "OnClickOubleSpade", "OnClickDoubleClover" )]
		[InlineData( "OnClickDoubleRed", "OnClickDoubleBlack", "OnClickDoubleBlack", "OnClickDoubleRed" )]
		public void A_double_lost_loses_the_win_and_the_player_deals_again( string onClover, string onDiamond, string onHeart, string onSpade )
		{
			using( GameSession game = Open() )
			{
				long money = UserData.instance.mMoney;
				DealStraight( game );
				game.Tap( VP, "OnClickDouble" );
				game.Wait( 1f );

				// A wrong guess for the card that comes (each row gives it by the card's suit).
				Random.InitState( 3 );
				int suit = Random.Range( 0, 4 );
				Random.InitState( 3 );
				game.Tap( VP, new[] { onClover, onDiamond, onHeart, onSpade }[suit] );
				game.Wait( 2f );
				Assert.Equal( "0", game.Label( VP + "/label_winpaid" ) );
				Assert.False( Active( game, "doubleGame" ) );
				Assert.True( Active( game, "button_deal" ) );
				// A failed suit guess counts in video_poker_double_four_fail and a failed color
				// guess does not, while video_poker_double_fail counts both; onClover ending in
				// Red marks the color row.
				Assert.Equal( onClover.EndsWith( "Red" ) ? 0 : 1, GameLogManager.instance.data.video_poker_double_four_fail );
				Assert.Equal( 1, GameLogManager.instance.data.video_poker_double_fail );

				Assert.False( game.Find( VP + "/button_payout" ).GetComponent<UIButton>().enabled );
				// The lost double takes the win away, leaving just the bet lost; the next deal
				// takes another 1,000.
				Assert.Equal( money - 1000, UserData.instance.mMoney );
				game.Tap( VP, "OnClickDeal" );
				game.Wait( 2f );
				Assert.Equal( money - 2000, UserData.instance.mMoney );
				// The last hand's win name and lit pay cell are off in the new hand.
				Assert.False( Active( game, "board/label_name_5" ) );
				// The pay cell for row 5 in column 0 is shown and white again.
				Assert.True( Active( game, "board/label_bet_0_5" ) );
				Assert.Equal( Color.white, game.Find( VP + "/board/label_bet_0_5" ).GetComponent<UILabel>().color );
			}
		}

		[Fact]
		public void Leaving_the_tab_with_a_win_not_paid_pays_it()
		{
			using( GameSession game = Open() )
			{
				long money = UserData.instance.mMoney;
				DealStraight( game );
				// The test shortcut S (READY, which pays the win) is off without the cheat keys.
				Host.PressKey( KeyCode.S );
				game.Wait( 1f );
				// The S key changed nothing: the win is still unpaid and the money is down only by
				// the bet.
				Assert.Equal( VideopokerState.POKER_WIN, Machine.state );
				Assert.Equal( money - 1000, UserData.instance.mMoney );
				// Switching to the slot tab pays the 4,000 win on the way out.
				game.Tap( "RootMain", "OnClickGame", game.Find( "RootMain/CommonView/button_games/2_slot" ) );
				game.Wait( 2f );
				Assert.Equal( money - 1000 + 4000, UserData.instance.mMoney );
			}
		}

		[Fact]
		public void Not_enough_money_for_the_bet_starts_the_need_money_flow_and_deals_nothing()
		{
			using( GameSession game = Open() )
			{
				// 900 is below the 1,000 base bet.
				UserData.instance.mMoney = 900;
				game.Tap( VP, "OnClickDeal" );
				game.Wait( 2f );
				Assert.Equal( 900, UserData.instance.mMoney );
				Assert.Equal( VideopokerState.POKER_READY, Machine.state );
				Assert.Equal( "Click DEAL to start.", game.Label( VP + "/label_descript" ) );
				// coin_lack records the game and the bet that could not be paid.
				Assert.Contains( game.Events( "coin_lack" ), e => (string)e["params"]["game"] == "videopoker" && (string)e["params"]["bet_coin"] == "1000" );
			}
		}

		/// <summary>Cards as rank (A 2..10 J Q K) and suit (C clover, D diamond, H heart, S spade).</summary>
		static void SetHand( VideopokerMachine machine, params string[] cards )
		{
			// Clears the whole table to -1 first, so no card from the deal stays in the hand.
			for( int suit = 0; suit < VideopokerMachine.CARD_TYPE_COUNT; suit++ )
				for( int rank = 0; rank < VideopokerMachine.CARD_NUMBER_COUNT; rank++ )
					machine.playerCardStateTable[suit, rank] = -1;
			for( int i = 0; i < cards.Length; i++ )
			{
				// The rank is everything before the last character, so 10 keeps both digits: 10D
				// gives rank text 10, index 9, and suit D at index 1.
				string rank = cards[i].Substring( 0, cards[i].Length - 1 );
				int r = rank == "A" ? 0 : rank == "J" ? 10 : rank == "Q" ? 11 : rank == "K" ? 12 : int.Parse( rank ) - 1;
				// The stored value is the card's hand position, so an AC given first puts 0 at [0,
				// 0].
				machine.playerCardStateTable["CDHS".IndexOf( cards[i][cards[i].Length - 1] ), r] = i;
			}
		}

		/// <summary>
		/// Each row gives a hand, the expected pay table uid (-1 when checkPay returns null) and,
		/// per hand position, 1 for cards that count toward the win. A pair of tens pays nothing,
		/// while pairs of jacks or aces pay. An ace counts low in A-2-3-4-5 and high in 10-J-Q-K-A,
		/// but Q-K-A-2-3 is no straight. Unmatched cards are left out, as in 11110 for four sevens.
		/// </summary>
		[Theory]
		[InlineData( "10S JS QS KS AS", 0, "11111" )]
		[InlineData( "9H 10H JH QH KH", 1, "11111" )]
		[InlineData( "7C 7D 7H 7S 2C", 2, "11110" )]
		[InlineData( "3C 3D 3H 9S 9C", 3, "11111" )]
		[InlineData( "2H 6H 9H JH KH", 4, "11111" )]
		[InlineData( "AC 2D 3H 4S 5C", 5, "11111" )]
		[InlineData( "10C JD QH KS AC", 5, "11111" )]
		[InlineData( "5C 5D 5H JS 2C", 6, "11100" )]
		[InlineData( "4C 4D 8H 8S KC", 7, "11110" )]
		[InlineData( "JC 2D JH 8S 3C", 8, "10100" )]
		[InlineData( "AC 9D 4H AS 6C", 8, "10010" )]
		[InlineData( "10C 10D 4H 8S 3C", -1, "00000" )]
		[InlineData( "QC KD AH 2S 3C", -1, "00000" )]
		[InlineData( "2C 5D 9H JS KC", -1, "00000" )]
		public void A_hand_is_ranked_on_the_pay_table_with_the_cards_that_make_it( string hand, int uid, string winCards )
		{
			// Loads the pay table asset before a machine with no tab behind it ranks the hand.
			MgrTable.AddAssetTable<VideopokerPayTableData>( "Tables/VideopokerPayTableData" );
			VideopokerMachine machine = new VideopokerMachine();
			SetHand( machine, hand.Split( ' ' ) );

			VideopokerPayTableData pay = machine.checkPay();

			Assert.Equal( uid, pay == null ? -1 : pay.uid );
			// cardWinStateArray is joined into one digit per hand position.
			Assert.Equal( winCards, string.Concat( System.Array.ConvertAll( machine.cardWinStateArray, c => c.ToString() ) ) );
		}
	}
}
