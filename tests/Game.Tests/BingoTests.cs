/*
 * Plays bingo rounds through a GameSession started with enough money for the Platinum class. Tests
 * tap UI handlers by name and move simulated time forward with Wait and Host.RunUntil. Each test
 * enters through OpenBingo, which asserts that the state machine is in BuyTicket before anything
 * is bought. Checks then read money from UserData, label texts, ticket cell marks and the state
 * machine's active state name. The static helpers look the scene up again through Host.Find on
 * every use, so each check sees the current frame's objects rather than a cached reference.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 9: bingo (FrameSubBingo and its state machine): tickets, the draw, marks, rival bingos, add ball, reward.</summary>
	public class BingoTests
	{
		const string Frame = "RootMain/FrameSubBingo";
		const long Bet = 1000000;   // the Platinum class's bingo bet

		static FrameSubBingo Bingo => Host.Find( Frame ).GetComponent<FrameSubBingo>();
		/// <summary>
		/// The state names checked are BuyTicket before a purchase and AddBallPopup when the draw
		/// stops to offer another ball.
		/// </summary>
		static string State => Host.Find( Frame ).GetComponent<PlayMakerFSM>().Fsm.ActiveStateName;
		static BingoTicket Ticket( int i ) => Host.Find( Frame + "/1_GamePlay/Ticket" + i ).GetComponent<BingoTicket>();
		/// <summary>
		/// Cells are numbered row * 5 + col from 0 to 24. Callers never pass 12, the free centre:
		/// the card query filters it out, and the mark check short-circuits on it before calling
		/// Number.
		/// </summary>
		static int Number( BingoTicket ticket, int cell ) => int.Parse( ticket.transform.FindChild( "Cell" + cell + "/Label" ).GetComponent<UILabel>().text );
		/// <summary>
		/// Reads activeSelf, so the result reflects the Mark object itself whether or not a parent
		/// is hidden.
		/// </summary>
		static bool Marked( BingoTicket ticket, int cell ) => ticket.transform.FindChild( "Cell" + cell + "/Mark" ).gameObject.activeSelf;

		/// <summary>Starts with the Platinum class's money (bingo opens from class 3) and opens the bingo tab.</summary>
		static GameSession OpenBingo()
		{
			// 100,000,000 is 100 bets, enough for three tickets plus added balls in any test.
			GameSession game = new GameSession( new GameServerSettings { StartMoney = 100000000 } );
			game.StartToMain();
			game.Tap( "RootMain", "OnClickGame", game.Find( "RootMain/CommonView/button_games/4_bingo" ) );
			// One second lets the tab finish opening before its state is asserted.
			game.Wait( 1f );
			Assert.Equal( "BuyTicket", State );
			return game;
		}

		/// <summary>
		/// Fails with the current state in the message if the offer has not come after 200
		/// simulated seconds.
		/// </summary>
		static void RunToAddBallOffer() => Assert.True( Host.RunUntil( () => State == "AddBallPopup", 200f ), "no add-ball offer, state " + State );

		[Fact]
		public void A_one_ticket_round_runs_from_purchase_to_reward_and_pays_the_reported_win()
		{
			using( GameSession game = OpenBingo() )
			{
				long money = UserData.instance.mMoney;
				Assert.Equal( Bet.ToString(), game.Label( Frame + "/0_BuyTicket/Buy1/Label" ) );
				game.Tap( Frame, "OnBuyTicket1" );
				Assert.True( Bingo.isPlaying );
				Assert.Equal( money - Bet, UserData.instance.mMoney );
				Assert.False( game.Find( Frame + "/0_BuyTicket" ).activeSelf );

				// the draw runs until the rival bingos have counted down to 0
				RunToAddBallOffer();
				// Sorting makes the check independent of draw order: the list must hold each
				// number from 1 to 75 exactly once.
				Assert.Equal( Enumerable.Range( 1, 75 ), Bingo.m_listBallNum.OrderBy( n => n ) );
				Assert.Equal( "0", game.Label( Frame + "/1_GamePlay/labelCurRemain" ) );
				Assert.True( game.Find( Frame + "/2_ResultPopup" ).activeSelf );

				// more balls until the ticket wins (every card wins before the 75 balls run out)
				BingoTicket ticket = Ticket( 0 );
				long spent = Bet;
				// Each OnAddBall costs Bet / 4, which is 250,000. spent keeps the total stake, so
				// the money checks below can subtract it.
				while( !ticket.IsBingo() )
				{
					game.Tap( Frame, "OnAddBall" );
					spent += Bet / 4;
					RunToAddBallOffer();
				}
				// m_iCurBallIndex is the count of balls drawn so far. A cell must be marked
				// exactly when it is the centre or its number is among those first balls.
				int shown = Bingo.m_iCurBallIndex;
				Assert.Equal( shown.ToString(), game.Label( Frame + "/1_GamePlay/BallCount" ) );
				for( int cell = 0; cell < 25; cell++ )
					Assert.Equal( cell == 12 || Bingo.m_listBallNum.Take( shown ).Contains( Number( ticket, cell ) ), Marked( ticket, cell ) );
				// The label shows thousands separators, such as "1,500,000", so the commas are
				// removed before parsing.
				long win = long.Parse( game.Label( Frame + "/1_GamePlay/labelWinnerPaid" ).Replace( ",", "" ) );
				Assert.True( win > 0 );
				Assert.Equal( ticket.m_iRewardMoney, win );
				// While the result is shown, only the stake has been taken; the win is paid later.
				Assert.Equal( money - spent, UserData.instance.mMoney );

				// OnEndCancel does not end the round at once: isPlaying stays true until the state
				// machine finishes, within 30 simulated seconds.
				game.Tap( Frame, "OnEndCancel" );
				Assert.True( Bingo.isPlaying );
				Assert.True( Host.RunUntil( () => !Bingo.isPlaying, 30f ) );
				Assert.Equal( money - spent + win, UserData.instance.mMoney );
				Assert.Equal( 40, UserData.instance.mExp );   // Bingo exp of class 3, one ticket
				Assert.True( game.Find( Frame + "/0_BuyTicket" ).activeSelf );
				Assert.False( game.Find( Frame + "/1_GamePlay" ).activeSelf );

				// the next start syncs the money to the server
				Host.Pause( true );
				Host.Pause( false );
				Assert.True( Host.RunUntil( () => game.User.Money == UserData.instance.mMoney, 10f ) );
			}
		}

		/// <summary>A line of cells (row * 5 + col; 12 is the free centre) completed by its last mark at a ball index pays that ball count's rate.</summary>
		[Theory]
		[InlineData( new[] { 0, 1, 2, 3, 4 }, 4, 30.0 )]   // a row
		[InlineData( new[] { 2, 7, 17, 22 }, 12, 12.9 )]    // the middle column through the free centre
		[InlineData( new[] { 4, 8, 16, 20 }, 39, 1.5 )]     // a diagonal, the table's last row
		[InlineData( new[] { 0, 4, 20, 24 }, 60, 1.5 )]     // the four corners, past the table
		public void A_ticket_wins_when_a_line_is_marked_with_the_rate_of_its_ball_count( int[] line, int ballIndex, double rate )
		{
			using( GameSession game = OpenBingo() )
			{
				game.Tap( Frame, "OnBuyTicket1" );
				// Three seconds puts the round into its draw. Ticket 2 is then driven by hand with
				// CheckMark.
				game.Wait( 3f );
				BingoTicket ticket = Ticket( 2 );   // a ticket not bought: the draw leaves it alone
				int[] card = Enumerable.Range( 0, 25 ).Where( c => c != 12 ).Select( c => Number( ticket, c ) ).ToArray();
				// A number absent from the card is offered first. The final mark check proves it
				// marked no cell.
				ticket.CheckMark( Enumerable.Range( 1, 75 ).First( n => !card.Contains( n ) ), 0 );
				foreach( int cell in line.Take( line.Length - 1 ) )
				{
					ticket.CheckMark( Number( ticket, cell ), 0 );
					Assert.False( ticket.IsBingo() );
				}
				// Only the completing mark carries the ball index, so it alone picks the rate.
				// Example: a row completed at index 4 pays 30.0 * 1,000,000 = 30,000,000.
				ticket.CheckMark( Number( ticket, line[line.Length - 1] ), ballIndex );
				Assert.True( ticket.IsBingo() );
				Assert.Equal( line.Append( 12 ).OrderBy( c => c ), Enumerable.Range( 0, 25 ).Where( c => Marked( ticket, c ) ) );
				Assert.Equal( (long)( rate * Bet ), ticket.m_iRewardMoney );
			}
		}

		[Fact]
		public void Three_tickets_cost_three_bets_and_an_added_ball_a_quarter_of_one()
		{
			using( GameSession game = OpenBingo() )
			{
				long money = UserData.instance.mMoney;
				// Baseline for the three-ticket daily mission, whose count must rise by one per
				// three-ticket purchase.
				int played = UserData.instance.GetDailyData( (int)DailyMissionType.E_BINGO_GAME_PLAY_3_MISSION ).count;
				game.Tap( Frame, "OnBuyTicket3" );
				Assert.Equal( money - 3 * Bet, UserData.instance.mMoney );
				Assert.Equal( "3,000,000", game.Label( Frame + "/1_GamePlay/labelCurBet" ) );
				Assert.Equal( played + 1, UserData.instance.GetDailyData( (int)DailyMissionType.E_BINGO_GAME_PLAY_3_MISSION ).count );

				RunToAddBallOffer();
				// The ball price is a quarter of one bet, 250,000, even with three tickets staked.
				Assert.Equal( "250,000", game.Label( Frame + "/2_ResultPopup/BtnAddBall/Label" ) );
				int balls = Bingo.m_iCurBallIndex;
				game.Tap( Frame, "OnAddBall" );
				Assert.Equal( money - 3 * Bet - Bet / 4, UserData.instance.mMoney );
				// The stake label adds the ball: 3,000,000 + 250,000 = 3,250,000.
				Assert.Equal( "3,250,000", game.Label( Frame + "/1_GamePlay/labelCurBet" ) );
				RunToAddBallOffer();
				// One added ball draws exactly one more ball before the next offer.
				Assert.Equal( balls + 1, Bingo.m_iCurBallIndex );

				// the offer's countdown ends the round
				Assert.True( Host.RunUntil( () => !Bingo.isPlaying, 40f ) );
				Assert.True( game.Find( Frame + "/0_BuyTicket" ).activeSelf );
			}
		}

		[Fact]
		public void Leaving_for_the_lobby_mid_round_drops_the_round_and_the_tab_opens_at_the_purchase()
		{
			using( GameSession game = OpenBingo() )
			{
				game.Tap( Frame, "OnBuyTicket1" );
				// Six seconds puts the round mid-draw before the lobby is asked for.
				game.Wait( 6f );
				game.Tap( "RootMain", "OnClickFacebookLoginAlarm" );
				game.Wait( 1f );
				Assert.Equal( StringTable.ALERT_BACK_LOBBY_DECIDE, game.AlertMessage( "RootMain" ) );
				game.Tap( "RootMain/FrameModalAlert", "OnConfirm" );
				Assert.True( Host.RunUntil( () => RootData.instance.isLobbyRoom, 5f ) );

				game.Tap( "RootMain", "EnterView", ENTER_VIEW_TYPE.BINGO_GAME );
				game.Wait( 2f );
				// Re-entering lands at the purchase, not in the old round.
				Assert.Equal( "BuyTicket", State );
				Assert.True( game.Find( Frame + "/0_BuyTicket" ).activeSelf );
				game.Tap( Frame, "OnBuyTicket1" );
				game.Wait( 5f );
				// A fresh round shows 2 balls after five seconds, so the count restarted rather
				// than carrying on from the dropped round.
				Assert.Equal( "2", game.Label( Frame + "/1_GamePlay/BallCount" ) );
			}
		}

		[Fact]
		public void Tickets_beyond_the_money_open_the_need_money_flow_and_take_nothing()
		{
			using( GameSession game = OpenBingo() )
			{
				// 2,999,999, one short of three bets.
				UserData.instance.mMoney = 3 * Bet - 1;
				game.Tap( Frame, "OnBuyTicket3" );
				Assert.Equal( "BuyTicket", State );
				Assert.Equal( 3 * Bet - 1, UserData.instance.mMoney );
				// The refill modal appears only after the flow has had two seconds to run.
				game.Wait( 2f );
				Assert.True( game.Find( "RootMain/FrameModalRefill" ).activeSelf );
			}
		}

		[Fact]
		public void A_ball_beyond_the_money_gives_the_alert_whose_OK_ends_the_round()
		{
			using( GameSession game = OpenBingo() )
			{
				game.Tap( Frame, "OnBuyTicket1" );
				RunToAddBallOffer();
				// 249,999, one short of the price of an added ball.
				UserData.instance.mMoney = Bet / 4 - 1;
				game.Tap( Frame, "OnAddBall" );
				game.Wait( 1f );
				Assert.Equal( StringTable.ALERT_NOT_ENOUGH_BINGOADD_MONEY, game.AlertMessage( "RootMain" ) );
				Assert.Equal( Bet / 4 - 1, UserData.instance.mMoney );
				game.Wait( 30f );   // the offer's countdown is stopped: the round waits for the alert
				Assert.Equal( "AddBallPopup", State );

				// Confirming the alert releases the stopped countdown, and the round then ends on
				// its own.
				game.Tap( "RootMain/FrameModalAlert", "OnConfirm" );
				Assert.True( Host.RunUntil( () => !Bingo.isPlaying, 30f ) );
			}
		}
	}
}
