/*
 * Drives a video poker screen. Awake looks up its labels, buttons and cards once. Each time the
 * screen is entered it builds a fresh VideopokerMachine and fills the pay table, and player clicks
 * are passed on as calls to that machine. The machine holds the game state, the cards, the holds,
 * the bet and the winnings; this frame's public setState plays out each new state in a coroutine.
 * That coroutine animates the cards, debits the stake on deal, credits winPaid on the return to
 * ready and runs the double-up panel. Every state played out ends in setButtonState, which enables
 * only the buttons the new state allows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrameSubVideopoker : FrameBase
{
	private UILabel label_descript;

	private UILabel label_bet_amount;

	private UILabel label_bet_count;

	private DynamicLabel label_winpaid;

	private UIButton button_payout;

	private UIButton button_double;

	private UIButton button_deal;

	private UIButton button_draw;

	private UIButton button_black;

	private UIButton button_red;

	private UIButton button_clover;

	private UIButton button_diamond;

	private UIButton button_spade;

	private UIButton button_heart;

	private UIButton button_bet;

	/// <summary>
	/// One Card view per player slot, in slot order, so slot k of the machine's arrays is drawn by
	/// cardItems[k].
	/// </summary>
	private Card[] cardItems;

	/// <summary>
	/// One highlight sprite per bet level, found under the board. updateBet shows just the one for
	/// the current bet index.
	/// </summary>
	private GameObject[] betSelected;

	private VideopokerMachine machine;

	private Transform animationManager;

	private Transform doubleGame;

	/// <summary>
	/// Time.time at which Update next toggles boardBetFlicker.
	/// </summary>
	private float nextFlickTime;

	/// <summary>
	/// Pay-table cell that blinks after a win. It is null when nothing blinks, and Update checks
	/// for that each frame.
	/// </summary>
	private GameObject boardBetFlicker;

	public bool isPlaying
	{
		get
		{
			// True in every state except ready and the two lose states, which are also the only
			// states that allow a deal or a bet change.
			return machine.state != VideopokerState.POKER_READY && machine.state != VideopokerState.POKER_LOSE && machine.state != VideopokerState.DOUBLE_LOSE;
		}
	}

	private void Awake()
	{
		label_descript = this.transform.FindChild("label_descript").GetComponent<UILabel>();
		label_bet_amount = this.transform.FindChild("label_bet_amount").GetComponent<UILabel>();
		label_bet_count = this.transform.FindChild("label_bet_count").GetComponent<UILabel>();
		label_winpaid = this.transform.FindChild("label_winpaid").GetComponent<DynamicLabel>();
		button_payout = this.transform.FindChild("button_payout").GetComponent<UIButton>();
		button_double = this.transform.FindChild("button_double").GetComponent<UIButton>();
		button_deal = this.transform.FindChild("button_deal").GetComponent<UIButton>();
		button_draw = this.transform.FindChild("button_draw").GetComponent<UIButton>();
		button_black = this.transform.FindChild("doubleGame/button_black").GetComponent<UIButton>();
		button_red = this.transform.FindChild("doubleGame/button_red").GetComponent<UIButton>();
		button_clover = this.transform.FindChild("doubleGame/button_clover").GetComponent<UIButton>();
		button_diamond = this.transform.FindChild("doubleGame/button_diamond").GetComponent<UIButton>();
		button_spade = this.transform.FindChild("doubleGame/button_spade").GetComponent<UIButton>();
		button_heart = this.transform.FindChild("doubleGame/button_heart").GetComponent<UIButton>();
		button_bet = this.transform.FindChild("button_betone").GetComponent<UIButton>();
		animationManager = this.transform.FindChild("AnimationManager");
		doubleGame = this.transform.FindChild("doubleGame");
		// The card array is sized by PLAYER_CARD_COUNT, and each child must be named cardItem_0,
		// cardItem_1 and so on, or FindChild returns null and the GetComponent call throws.
		cardItems = new Card[VideopokerMachine.PLAYER_CARD_COUNT];
		for (int i = 0; i < VideopokerMachine.PLAYER_CARD_COUNT; i++)
		{
			cardItems[i] = this.transform.FindChild("cardItems/cardItem_" + i).GetComponent<Card>();
			// Stores each card's starting scale on the Card before any win animation enlarges the
			// card.
			cardItems[i].SetOriginScale(cardItems[i].transform.localScale);
		}
		betSelected = new GameObject[VideopokerMachine.BET_MAX_COUNT];
		for (int i = 0; i < VideopokerMachine.BET_MAX_COUNT; i++)
		{
			betSelected[i] = this.transform.FindChild("board/sprite_select_" + i).gameObject;
			// All bet highlights start hidden; updateBet later turns one of them on.
			betSelected[i].SetActive(value: false);
		}
	}

	private void Update()
	{
		// Blinks the winning pay-table cell: it stays shown for 0.7 s and hidden for 0.5 s. For
		// example, a toggle to shown at t = 3.0 schedules the next toggle at 3.7.
		if (boardBetFlicker != null && Time.time > nextFlickTime)
		{
			bool show = !boardBetFlicker.activeSelf;
			boardBetFlicker.SetActive(show);
			nextFlickTime = Time.time + (show ? 700 : 500) / 1000f;
		}
		// Keyboard shortcuts for testing, on only with the cheat keys (GameDebug.CHEET_KEY): Space
		// logs the hand, S forces READY, Keypad0 deals or forces a fixed hand.
		if (GameDebug.CHEET_KEY && Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Log(machine.getInfoCardStateTable());
			Debug.Log(machine.checkPay().name);
		}
		if (GameDebug.CHEET_KEY && Input.GetKeyDown(KeyCode.S))
		{
			machine.setState(VideopokerState.POKER_READY);
		}
		if (GameDebug.CHEET_KEY && Input.GetKeyDown(KeyCode.Keypad0))
		{
			if (machine.state == VideopokerState.POKER_READY)
			{
				machine.setState(VideopokerState.POKER_DEAL);
			}
			else if (machine.state == VideopokerState.POKER_DEAL)
			{
				// Clears every suit and number from the hand table; -1 marks a card that no slot
				// holds.
				for (int i = 0; i < VideopokerMachine.CARD_TYPE_COUNT; i++)
				{
					for (int j = 0; j < VideopokerMachine.CARD_NUMBER_COUNT; j++)
					{
						machine.playerCardStateTable[i, j] = -1;
					}
				}
				// Each entry sets table[suit, number] = player slot, so these five lines place one
				// fixed card in each of slots 0 to 4.
				machine.playerCardStateTable[0, 10] = 0;
				machine.playerCardStateTable[1, 9] = 1;
				machine.playerCardStateTable[0, 11] = 2;
				machine.playerCardStateTable[2, 12] = 3;
				machine.playerCardStateTable[0, 0] = 4;
				// Rebuilds the slot-to-card index array from the table. The table's number is
				// 0-based, so getIndex receives l + 1.
				for (int k = 0; k < VideopokerMachine.CARD_TYPE_COUNT; k++)
				{
					for (int l = 0; l < VideopokerMachine.CARD_NUMBER_COUNT; l++)
					{
						int slot = machine.playerCardStateTable[k, l];
						if (slot >= 0)
						{
							machine.playerCardIndexArray[slot] = CARD_SETTING.getIndex(k, l + 1);
						}
					}
				}
				// Marks every slot as held, so the following draw keeps the forced hand and only
				// moves the machine on to scoring it.
				for (int m = 0; m < VideopokerMachine.PLAYER_CARD_COUNT; m++)
				{
					machine.playerHoldStateArray[m] = 1;
				}
				machine.draw();
			}
		}
	}

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.SubVideopoker;
		m_Type = FRAME_TYPE.Sub;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// A new machine is made on every entry, so the hand, the holds and the bet index start
		// over each time the screen opens. The frame hands itself to the machine along with the
		// first base bet.
		machine = new VideopokerMachine();
		machine.setData(this, UserData.instance.MyClassTableData.videopokerBet[0]);
		List<VideopokerPayTableData> list = MgrTable.GetList<VideopokerPayTableData>();
		foreach (VideopokerPayTableData item in list)
		{
			int uid = item.uid;
			for (int i = 0; i < VideopokerMachine.BET_MAX_COUNT; i++)
			{
				// Cell value = pay × (column + 1) × base bet, computed in long so that large pays
				// do not overflow int. For example, pay 5 with base bet 100 gives 1,500 in column
				// 2. The label must be named label_bet_{column}_{uid}.
				long cellValue = (long)item.pay * (i + 1) * UserData.instance.MyClassTableData.videopokerBet[0];
				this.transform.FindChild("board/label_bet_" + i + "_" + uid).GetComponent<UILabel>().text = UtilString.CommaFormat(cellValue.ToString());
			}
		}
		updateBet();
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void SlideInOut(bool In)
	{
		base.SlideInOut(In);
		if (In)
		{
			// Sliding in only switches the sound volume group.
			BaseSingleton<MgrSound>.Instance.SetVolumeGameTag(SoundTag.Videopoker);
		}
		else if (machine.state == VideopokerState.POKER_WIN || machine.state == VideopokerState.DOUBLE_WIN)
		{
			machine.payout();
			machine.setState(VideopokerState.POKER_READY);
		}
	}

	public void setState(VideopokerState _state)
	{
		// Starts the coroutine by name. Each call starts a separate coroutine, and one that is
		// still waiting keeps running alongside the new one.
		StartCoroutine("delaySetState", _state);
	}

	private IEnumerator delaySetState(VideopokerState _state)
	{
		if (_state == VideopokerState.POKER_READY)
		{
			if (boardBetFlicker != null)
			{
				// Leaves the blinking cell visible and white again before dropping the reference,
				// because Update may have left it hidden or gold.
				boardBetFlicker.SetActive(value: true);
				boardBetFlicker.GetComponent<UILabel>().color = Color.white;
				boardBetFlicker = null;
			}
			if (machine.winPaid > 0)
			{
				// Credits the pending winnings, then zeroes winPaid so that a later ready step
				// does not credit them a second time.
				UserData.instance.SetMoney(machine.winPaid);
				machine.winPaid = 0L;
				m_Root.Notify(NOTIFICATION_TYPE.EffectReward, EffectGoldType.GET_VIDEOPOKER_MONEY);
				m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo);
				label_winpaid.label.text = "0";
				BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_GOLD_UPCOUNT, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
			}
			label_winpaid.label.text = "0";
			animationManager.gameObject.SetActive(value: false);
			doubleGame.gameObject.SetActive(value: false);
			// Resets every card: its number comes from the machine, the hold marker is hidden and
			// the dimmed face tint is undone.
			for (int i = 0; i < VideopokerMachine.PLAYER_CARD_COUNT; i++)
			{
				cardItems[i].setNumber(machine.playerCardIndexArray[i]);
				cardItems[i].SetState(Card.CardState.Flip);
				cardItems[i].transform.FindChild("hold").gameObject.SetActive(value: false);
				cardItems[i].transform.FindChild("Front").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
			}
			// Hides the hand-name label of each pay-table row.
			for (int j = 0; j < MgrTable.GetList<VideopokerPayTableData>().Count; j++)
			{
				this.transform.FindChild("board/label_name_" + j).gameObject.SetActive(value: false);
			}
			label_descript.text = "Click DEAL to start.";
			setButtonState();
			// The ready step finishes here and does not reach the shared setButtonState call below
			// the switch, so it calls it itself.
			yield break;
		}
		switch (_state)
		{
		case VideopokerState.POKER_DEAL:
			{
				// The stake is debited here, not when DEAL is clicked: (bet index + 1) × bet
				// amount, e.g. index 2 with amount 100 takes 300.
				UserData.instance.SetMoney(-(machine.currentBetIndex + 1) * machine.currentBetAmount);
				m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo);
				for (int k = 0; k < VideopokerMachine.PLAYER_CARD_COUNT; k++)
				{
					cardItems[k].setNumber(machine.playerCardIndexArray[k]);
					cardItems[k].transform.FindChild("hold").gameObject.SetActive(value: false);
				}
				// Opens the cards 0.3 s apart, with no wait before the first one, then waits 0.5 s
				// more before the prompt and buttons change.
				for (int l = 0; l < VideopokerMachine.PLAYER_CARD_COUNT; l++)
				{
					if (l > 0)
					{
						yield return new WaitForSeconds(0.3f);
					}
					BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BACCARAT_CARD_OPEN_FAST, SoundLayer.Game, SoundTag.Videopoker, bLoop: false, 1f);
					cardItems[l].SetState(Card.CardState.Opening);
				}
				yield return new WaitForSeconds(0.5f);
				label_descript.text = "Click cards to hold and then click DRAW.";
				break;
			}
		case VideopokerState.POKER_DRAW:
		{
			label_descript.text = string.Empty;
			for (int m = 0; m < VideopokerMachine.PLAYER_CARD_COUNT; m++)
			{
				// Only the cards that are not held (hold value 0) are turned back and reopened;
				// held cards keep their face.
				if (machine.playerHoldStateArray[m] == 0)
				{
					cardItems[m].SetState(Card.CardState.Flip);
				}
				cardItems[m].setNumber(machine.playerCardIndexArray[m]);
				cardItems[m].transform.FindChild("hold").gameObject.SetActive(value: false);
			}
			int openCount = 0;
			for (int n = 0; n < VideopokerMachine.PLAYER_CARD_COUNT; n++)
			{
				if (machine.playerHoldStateArray[n] == 0)
				{
					// The post-increment skips the 0.3 s wait before the first replaced card only,
					// even when that card is not in slot 0.
					if (openCount++ > 0)
					{
						yield return new WaitForSeconds(0.3f);
					}
					BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BACCARAT_CARD_OPEN_FAST, SoundLayer.Game, SoundTag.Videopoker, bLoop: false, 1f);
					cardItems[n].SetState(Card.CardState.Opening);
				}
			}
			yield return new WaitForSeconds(0.5f);
			break;
		}
		case VideopokerState.POKER_CHECK:
			break;
		case VideopokerState.POKER_WIN:
		{
			// Waits out the staggered openings of the replaced cards, e.g. three replaced cards
			// give 3 × 0.3 + 0.1 = 1.0 s.
			yield return new WaitForSeconds((VideopokerMachine.PLAYER_CARD_COUNT - machine.getPlayerHoldStateCount()) * 0.3f + 0.1f);
			for (int m = 0; m < VideopokerMachine.PLAYER_CARD_COUNT; m++)
			{
				// Cards with a win flag of 1 keep full brightness. Every other card is scaled to
				// 1.2 and dimmed to 0.4 grey.
				if (machine.cardWinStateArray[m] == 1)
				{
					cardItems[m].transform.FindChild("Front").GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
					continue;
				}
				TweenScale.Begin(cardItems[m].gameObject, 0.5f, new Vector3(1.2f, 1.2f, 1.2f)).method = UITweener.Method.Linear;
				cardItems[m].transform.FindChild("Front").GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f);
			}
			// The cell at the bet's column and the winning hand's row turns gold, and Update
			// starts blinking it.
			boardBetFlicker = this.transform.FindChild("board/label_bet_" + machine.currentBetIndex + "_" + machine.payTableData.uid).gameObject;
			boardBetFlicker.GetComponent<UILabel>().color = new Color(1f, 0.84f, 0f);
			this.transform.FindChild("board/label_name_" + machine.payTableData.uid).gameObject.SetActive(value: true);
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_LINE_CORRECT, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
			// Counts the win label up from 0 to winPaid over 0.5 s.
			label_winpaid.SetValue(0L, machine.winPaid, 0.5f);
			animationManager.gameObject.SetActive(value: true);
			UISprite sprite_win_word = animationManager.FindChild("sprite_win_word").GetComponent<UISprite>();
			GameObject sprite_animation_win_light = animationManager.FindChild("sprite_animation_win_light").gameObject;
			DynamicLabel label_win_reward = animationManager.FindChild("label_win_reward").GetComponent<DynamicLabel>();
			// Uses the same formula as the pay-table cells, so the amount shown matches the cell
			// that blinks.
			long reward = (long)machine.payTableData.pay * (machine.currentBetIndex + 1) * machine.currentBetAmount;
			label_descript.text = machine.payTableData.name + " win!!!";
			sprite_animation_win_light.SetActive(value: false);
			// Puts the win word at its start position, fully visible, then moves it up 100 units
			// over 1 s while it fades to transparent.
			sprite_win_word.transform.localPosition = new Vector3(-200f, -400f, 0f);
			TweenAlpha.Begin(sprite_win_word.gameObject, 0f, 1f);
			TweenPosition.Begin(sprite_win_word.gameObject, 1f, new Vector3(-200f, -300f, 0f));
			TweenAlpha.Begin(sprite_win_word.gameObject, 1f, 0f).method = UITweener.Method.EaseIn;
			sprite_win_word.spriteName = "double_win_word_" + machine.payTableData.uid;
			sprite_win_word.gameObject.SetActive(value: true);
			label_win_reward.gameObject.SetActive(value: false);
			// The reward text appears only once the win label's count-up has finished, and the
			// animation layer hides 1 s later.
			yield return new WaitForSeconds(label_winpaid.GetDestTime());
			label_win_reward.label.text = "$" + UtilString.CommaFormat(reward.ToString());
			label_win_reward.gameObject.SetActive(value: true);
			yield return new WaitForSeconds(1f);
			animationManager.gameObject.SetActive(value: false);
			GameLogManager.instance.log("video_poker_win");
			break;
		}
		case VideopokerState.POKER_LOSE:
		{
			// Uses the same wait as the win step, then dims every card because no hand paid.
			yield return new WaitForSeconds((VideopokerMachine.PLAYER_CARD_COUNT - machine.getPlayerHoldStateCount()) * 0.3f + 0.1f);
			for (int m = 0; m < VideopokerMachine.PLAYER_CARD_COUNT; m++)
			{
				cardItems[m].transform.FindChild("Front").GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f);
			}
			GameLogManager.instance.log("video_poker_fail");
			break;
		}
		case VideopokerState.DOUBLE_READY:
			doubleGame.gameObject.SetActive(value: true);
			doubleGame.FindChild("sprite_result").gameObject.SetActive(value: false);
			doubleGame.FindChild("selectCard").gameObject.SetActive(value: false);
			// Puts the revealed card back at x = 91 so that each double-up round slides it from
			// the same place.
			doubleGame.FindChild("selectCard").localPosition = new Vector3(91f, 0f, 0f);
			for (int k = 0; k < VideopokerMachine.DOUBLE_CARD_COUNT; k++)
			{
				// Shows the machine's double-up cards in their simple form, one per item_k child.
				doubleGame.FindChild("cardItems/item_" + k).GetComponent<Card>().setSimpleType(machine.doubleCardIndexArray[k]);
			}
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_DOUBLE_START, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
			break;
		case VideopokerState.DOUBLE_CHECK:
		{
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BACCARAT_CARD_OPEN_SLOW, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
			// Reveals the card the guess is checked against, sliding it to x = -409 over 0.5 s as
			// it opens. There is no wait, so the buttons update straight away and guessing is
			// disabled.
			Card selectCard = doubleGame.FindChild("selectCard").GetComponent<Card>();
			selectCard.gameObject.SetActive(value: true);
			selectCard.setSimpleType(machine.doubleCheckType);
			TweenPosition.Begin(selectCard.gameObject, 0.5f, new Vector3(-409f, 0f, 0f)).method = UITweener.Method.EaseInOut;
			selectCard.SetState(Card.CardState.Opening);
			break;
		}
		case VideopokerState.DOUBLE_WIN:
			yield return new WaitForSeconds(0.5f);
			// Counts up from whatever the label currently shows, so successive double-up wins
			// continue from the last amount.
			label_winpaid.SetValue(label_winpaid.currentValue, machine.winPaid, 0.5f);
			doubleGame.FindChild("sprite_result").GetComponent<UISprite>().spriteName = "slot_double_win";
			doubleGame.FindChild("sprite_result").gameObject.SetActive(value: true);
			doubleGame.FindChild("sprite_result").localScale = Vector3.zero;
			TweenScale.Begin(doubleGame.FindChild("sprite_result").gameObject, 0.3f, Vector3.one).method = UITweener.Method.BounceIn;
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_DOUBLE_WIN, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
			yield return new WaitForSeconds(1f);
			doubleGame.FindChild("sprite_result").gameObject.SetActive(value: false);
			GameLogManager.instance.log("video_poker_double_win");
			break;
		case VideopokerState.DOUBLE_LOSE:
			yield return new WaitForSeconds(0.5f);
			doubleGame.FindChild("sprite_result").GetComponent<UISprite>().spriteName = "slot_double_lose";
			doubleGame.FindChild("sprite_result").gameObject.SetActive(value: true);
			doubleGame.FindChild("sprite_result").localScale = Vector3.zero;
			TweenScale.Begin(doubleGame.FindChild("sprite_result").gameObject, 0.3f, Vector3.one).method = UITweener.Method.BounceIn;
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_DOUBLE_LOSE, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
			yield return new WaitForSeconds(1f);
			doubleGame.FindChild("sprite_result").gameObject.SetActive(value: false);
			// A loss closes the panel and shows 0, which leaves the player able to deal again.
			doubleGame.gameObject.SetActive(value: false);
			label_winpaid.label.text = "0";
			GameLogManager.instance.log("video_poker_double_fail");
			break;
		}
		// Runs after every state except ready, including the check state that has no visuals of
		// its own.
		setButtonState();
	}

	private void setButtonState()
	{
		// canGuess enables the suit and colour buttons only while a guess is awaited; showGuess shows them
		// while the double-up panel is open and undecided.
		bool canGuess = machine.state == VideopokerState.DOUBLE_READY;
		bool showGuess = doubleGame.gameObject.activeSelf && machine.state != VideopokerState.DOUBLE_LOSE && machine.state != VideopokerState.DOUBLE_WIN;
		button_black.enabled = canGuess;
		button_black.state = canGuess ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		button_black.gameObject.SetActive(showGuess);
		button_red.enabled = canGuess;
		button_red.state = canGuess ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		button_red.gameObject.SetActive(showGuess);
		button_clover.enabled = canGuess;
		button_clover.state = canGuess ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		button_clover.gameObject.SetActive(showGuess);
		button_diamond.enabled = canGuess;
		button_diamond.state = canGuess ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		button_diamond.gameObject.SetActive(showGuess);
		button_spade.enabled = canGuess;
		button_spade.state = canGuess ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		button_spade.gameObject.SetActive(showGuess);
		button_heart.enabled = canGuess;
		button_heart.state = canGuess ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		button_heart.gameObject.SetActive(showGuess);
		// Collect and double-up are enabled only after a win. They stay visible but disabled
		// whenever the guess buttons are hidden, so they never show alongside active guesses.
		bool canCollect = machine.state == VideopokerState.POKER_WIN || machine.state == VideopokerState.DOUBLE_WIN;
		bool showCollect = canCollect || !showGuess;
		button_payout.enabled = canCollect;
		button_payout.state = canCollect ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		button_payout.gameObject.SetActive(showCollect);
		button_double.enabled = canCollect;
		button_double.state = canCollect ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		button_double.gameObject.SetActive(showCollect);
		// Deal needs a finished round and a closed double-up panel.
		bool canDeal = (machine.state == VideopokerState.POKER_READY || machine.state == VideopokerState.POKER_LOSE || machine.state == VideopokerState.DOUBLE_LOSE) && !doubleGame.gameObject.active;
		button_deal.gameObject.SetActive(canDeal);
		button_deal.enabled = canDeal;
		button_deal.state = canDeal ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		// Draw takes deal's place whenever deal is hidden, but it is clickable only during the
		// deal state, while holds can be chosen.
		button_draw.gameObject.SetActive(!button_deal.gameObject.activeSelf);
		button_draw.enabled = machine.state == VideopokerState.POKER_DEAL;
		button_draw.state = machine.state == VideopokerState.POKER_DEAL ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		// Uses the same three states that OnClickBet checks, so the button and its handler agree.
		bool canBet = machine.state == VideopokerState.POKER_READY || machine.state == VideopokerState.POKER_LOSE || machine.state == VideopokerState.DOUBLE_LOSE;
		button_bet.enabled = canBet;
		button_bet.state = canBet ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
	}

	private void updateBet()
	{
		// Total stake = bet amount × (index + 1), e.g. 100 at index 0 shows 100 and at index 2
		// shows 300.
		label_bet_amount.text = UtilString.CommaFormat((machine.currentBetAmount * (machine.currentBetIndex + 1)).ToString());
		for (int i = 0; i < VideopokerMachine.BET_MAX_COUNT; i++)
		{
			this.transform.FindChild("board/sprite_select_" + i).gameObject.SetActive(i == machine.currentBetIndex);
		}
	}

	public void OnClickHoldCard(GameObject obj)
	{
		if (machine.state == VideopokerState.POKER_DEAL)
		{
			// The slot is the single character after the nine-character prefix of the object's
			// name, e.g. cardItem_3 gives 3, so this works only for slots 0 to 9.
			int slot = int.Parse(obj.name.Substring(9, 1));
			// Toggles the hold between 0 and 1 and shows the hold marker when the value is 1.
			int hold = (machine.playerHoldStateArray[slot] == 0) ? 1 : 0;
			machine.playerHoldStateArray[slot] = hold;
			cardItems[slot].transform.FindChild("hold").gameObject.SetActive(hold == 1);
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BINGO_TICKET_SELECT_1, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
		}
	}

	public void OnClickBet()
	{
		if (machine.state == VideopokerState.POKER_READY || machine.state == VideopokerState.POKER_LOSE || machine.state == VideopokerState.DOUBLE_LOSE)
		{
			// Cycles through the bet levels; from the last index, (last + 1) % BET_MAX_COUNT wraps
			// back to 0.
			machine.currentBetIndex = (machine.currentBetIndex + 1) % VideopokerMachine.BET_MAX_COUNT;
			updateBet();
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_BET_CHANGE, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
		}
	}

	public void OnClickPayout()
	{
		// This handler does no state check of its own; only setButtonState's disabling of the
		// button limits when it runs.
		machine.payout();
	}

	public void OnClickDouble()
	{
		machine.doubleGame();
	}

	public void OnClickDeal()
	{
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.BACCARAT_BET_SELECT, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
		long stake = (machine.currentBetIndex + 1) * machine.currentBetAmount;
		// Checks the user's money before dealing but does not take it; the debit happens when the
		// deal state plays out.
		if (UserData.instance.mMoney < stake)
		{
			m_Root.Notify(NOTIFICATION_TYPE.NeedMoney, "videopoker", stake);
		}
		else
		{
			machine.deal();
			RootData.instance.m_RootView.ApplyExp(GameType.Videopoker);
		}
	}

	public void OnClickDraw()
	{
		machine.draw();
	}

	/// <summary>
	/// Suit guesses pass 0 to 3 (clover, diamond, heart, spade) and colour guesses pass 4 and 5
	/// (red, black); the machine decides the outcome.
	/// </summary>
	public void OnClickDoubleClover()
	{
		machine.checkDouble(0);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
	}

	public void OnClickDoubleDiamond()
	{
		machine.checkDouble(1);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
	}

	public void OnClickDoubleHeart()
	{
		machine.checkDouble(2);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
	}

	public void OnClickOubleSpade()
	{
		machine.checkDouble(3);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
	}

	public void OnClickDoubleRed()
	{
		machine.checkDouble(4);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
	}

	public void OnClickDoubleBlack()
	{
		machine.checkDouble(5);
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.None, SoundTag.None, bLoop: false, 1f);
	}
}
