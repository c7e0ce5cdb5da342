/*
 * One row of the trio bet list. It shows the odds and stake for three horses, lets the player bet
 * on them and books that bet. CreateUI must find the child widgets before SetData runs. SetData
 * picks a rate curve from BettingRateTableData. BetRateRows.Refresh then calls UpdateBetRate and
 * SetBetRateStatus through IBetRateRow to move the odds and make them blink, and Update animates
 * the blink each frame. OnClickBetting opens the betting modal, and its callbacks BettingComplete
 * and BettingCancel store the bet, take the stake, book any payout and refresh the money label.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class BettingTrioListItem : MonoBehaviour, IBetRateRow
{
	/*
	 * Attribute Type
	 */
	private UILabel LabelBetRate;
	private UILabel LabelBetMoney;
	
	private UISprite	SpriteNumber;
	private UISprite	SpriteBetRate;

	private GameObject	SpriteBetMoney;
	private GameObject	SpriteBetOn;
	private GameObject	SpriteBetMy;


	private BettingData m_bettingData;
	private BettingRateTableData m_bettingRateData;


	private int m_number1;
	private int m_number2;
	private int m_number3;
	private float m_betRate;	// initial rate for the present race time
	private float m_currentBetRate;	//rate that changes according to time
	/// <summary>
	/// isFlicker turns the blinking on. nextFlickTime is the Time.time of the next toggle, and
	/// isShowBetRate is the visibility that toggle applies.
	/// </summary>
	private bool isFlicker;
	private float nextFlickTime;
	private bool isShowBetRate = true;
	
	/// <summary>
	/// Set by the owning view or by BettingComplete. While it is true, each UpdateBetRate reports
	/// the current rate to BettingTrioView.
	/// </summary>
	public bool isItemBetted;
	
	/** FRAME UPDATE **/
	private void Update() {
		// Each toggle shows or hides the label and sprite and then flips the flag, so the rate is
		// visible for one second and hidden for the next.
		if (isFlicker && UnityEngine.Time.time > nextFlickTime){

			LabelBetRate.gameObject.SetActive(isShowBetRate);
			SpriteBetRate.gameObject.SetActive(isShowBetRate);

			nextFlickTime = UnityEngine.Time.time + 1;
			isShowBetRate = !isShowBetRate;
		}
	}
	
	
	/* ------------------------------------------------------
	 * CreateUI 
	 * 기능 : UI 처리, 각 버튼과 상호작용
	 * 파라미터 : 없음
	 *------------------------------------------------------ */	
	public void CreateUI()
	{
		// All seven children must exist under the row; if one is missing, FindChild returns null
		// and the next call throws.
		LabelBetRate = transform.FindChild("label_bet_rate").GetComponent<UILabel>();
		LabelBetMoney = transform.FindChild("label_bet_money").GetComponent<UILabel>();

		SpriteNumber = transform.FindChild("sprite_number").GetComponent<UISprite>();
		SpriteBetRate = transform.FindChild("sprite_bet_rate").GetComponent<UISprite>();
		
		SpriteBetMoney = transform.FindChild("sprite_bet_money").gameObject;
		SpriteBetOn = transform.FindChild("sprite_bet_on").gameObject;
		SpriteBetMy = transform.FindChild("sprite_bet_my").gameObject;
	}
	
	/* ------------------------------------------------------
	 * SetData 
	 * 기능 : 데이터 처리
	 * 파라미터 : 아이템 인덱스(0부터 시작), 데이터, 베팅 비율
	 *------------------------------------------------------ */
	public void SetData(int index0, int index1, int index2, float betRate, int totalPr)
	{
		// These are compared with result.ranks and passed to GetBettingData, so they hold horse
		// numbers in the same numbering as the race result.
		m_number1 = index0;
		m_number2 = index1;
		m_number3 = index2;
		m_betRate = betRate;

		// Only the label is capped at 999.99; m_betRate keeps the full rate, which UpdateBetRate
		// scales.
		if(betRate > 1000)
		{
			betRate = 999.99f;
		}

		LabelBetRate.text = "x" + betRate.ToString("#.##");

		LabelBetRate.gameObject.SetActive(true);
		SpriteBetRate.gameObject.SetActive(true);

		isFlicker = false;
		nextFlickTime = 0;

		// An earlier bet on this trio in the same race is picked up here, so the money label and
		// later stakes continue from it.
		m_bettingData = UserData.instance.GetBettingData(RootData.instance.m_CurrentRaceData.endDate, m_number1, m_number2, m_number3);
		
		// The race and the trio fix the curve. With idx 10, horses 1, 2 and 3, totalPr 20 and 8
		// curves, (10+1+2+3+20) % 8 = 4. An empty table makes the modulo divide by zero.
		int rateIndex = (RootData.instance.m_CurrentRaceData.idx + m_number1 + m_number2 + m_number3 + totalPr) % MgrTable.GetList<BettingRateTableData>().Count;
		m_bettingRateData = MgrTable.GetList<BettingRateTableData>()[rateIndex];

		UpdateMoneyLabel();
	}
	
	
	/* ------------------------------------------------------
	 * UpdateBetRate 
	 * 기능 : 베팅비률 갱신
	 * 파라미터 : double pass_rate: 100#에서 진행되고 있는 퍼센트 비율 
	 *------------------------------------------------------ */
	public float UpdateBetRate(double passRate)
	{
		// Without a curve, the row logs the missing data and reports 0 as its rate.
		if (m_bettingRateData == null || m_bettingRateData.rateArray == null)
		{
			Debug.Log("error check 0: " + m_bettingRateData);
			Debug.Log("error check 1: " + (m_bettingRateData == null ? null : m_bettingRateData.rateArray));
			Debug.Log("error check 2: " + (m_bettingRateData == null || m_bettingRateData.rateArray == null ? 0 : m_bettingRateData.rateArray.Length));
			Debug.Log("Error!!!!!");
			return 0f;
		}
		
		// position works out to rateArray.Length * passRate. The added 0.0001 keeps a product such
		// as 2.9999 from truncating to the step below.
		float scale = m_bettingRateData.rateArray.Length * 0.1f;
		double position = scale * passRate*10 + 0.0001;
		
		// With 5 factors and passRate 0.5, position is 2.5001, so factors 2 and 3 are lerped at
		// 0.5001. At passRate 1, position 5.0001 clamps both indices to 4, and the last factor is
		// used.
		int index0 = (int)position;
		index0 = m_bettingRateData.rateArray.Length - 1 <= index0 ? m_bettingRateData.rateArray.Length - 1 : index0;
		int index1 = m_bettingRateData.rateArray.Length - 1 <= index0 ? index0 : index0 + 1;
		
		float nowValue = float.Parse(m_bettingRateData.rateArray[index0], CultureInfo.InvariantCulture);
		float nextValue = float.Parse(m_bettingRateData.rateArray[index1], CultureInfo.InvariantCulture);
		float ratio = (float)(position - (int)position);
		float rate = Mathf.Lerp(nowValue, nextValue, ratio);

		// While IsPlayHorseRacing holds, the factor is 1 and the opening rate shows.
		if (RootData.instance.IsPlayHorseRacing()) rate = 1.0f;

		m_currentBetRate = m_betRate * rate;

		// The displayed and returned rate is capped at 999.90.
		if (m_currentBetRate >= 999.90) m_currentBetRate = 999.90f;

		LabelBetRate.text = "x" + m_currentBetRate.ToString("#.##");

		// BettingTrioView is looked up three parents above the row, so the row must stay at that
		// depth in the hierarchy.
		if (isItemBetted) {
			transform.parent.parent.parent.GetComponent<BettingTrioView>().AddTrioBettedItemIndex(new int[]{m_number1, m_number2, m_number3}, m_currentBetRate.ToString("#.##"));
		}
		
		return m_currentBetRate;
	}
	
	
	/* ------------------------------------------------------
	 * SetBetRateStatus
	 * 기능 : 베팅비률 갱신
	 * 파라미터 : 타입, 점멸상태
	 *------------------------------------------------------ */
	public void SetBetRateStatus(int type, bool flicker)
	{
		type = 0;
		
		switch(type)
		{
		case 0:
		case 2:
			LabelBetRate.color = GameDefine.BETTING_RATE_NORMAL_COLOR;
			SpriteBetRate.spriteName = "[DV]1_derby(double)-list_1rate-on_1green";
			break;
		case 1:
			LabelBetRate.color = GameDefine.BETTING_RATE_LOW_COLOR;
			SpriteBetRate.spriteName = "[DV]1_derby(double)-list_1rate-on_2red";
			break;
		}
		
		// A row that is already blinking and should keep blinking keeps its current phase.
		// Otherwise the rate is shown at once, and the next toggle waits one second.
		if (isFlicker && flicker)
		{
			
		}
		else
		{
			isShowBetRate = true;
			
			LabelBetRate.gameObject.SetActive(true);
			SpriteBetRate.gameObject.SetActive(true);
			nextFlickTime = UnityEngine.Time.time + 1;
		}
		
		isFlicker = flicker;
	}
	
	/* ------------------------------------------------------
	 * OnClickBetting
	 * 기능 : 베팅상태시 클릭시 이벤트 처리
	 * 파라미터 : 없음
	 *------------------------------------------------------ */
	public void OnClickBetting()
	{
		// Only the Racing and Betting states react. In Racing, a sound and an alert refuse the
		// bet.
		if (RootData.instance.m_BettingState == BettingState.Racing)
		{
			// 경주중에는 베팅 불가
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_POPUP_SHOW,
			                                           SoundLayer.Popup,
			                                           SoundTag.None,
			                                           false,
			                                           1f);
			RootData.instance.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_CANT_BETTING_RACING_STATE, AlertButtonType.OK);
		}
		else if (RootData.instance.m_BettingState == BettingState.Betting)
		{
			// 최초 베팅 로그
			if (!UserData.instance.isHaveBettingData(RootData.instance.m_CurrentRaceData.endDate)) {
				// The first bet of this race logs which of the other games are playing and how
				// many of them there are.
				int game_play_count = 0;
				if (RootData.instance.m_slotIsPlaying) {
					game_play_count++;
					GameLogManager.instance.log("horse_betting_play_slot", 1);
				}
				
				if (RootData.instance.m_baccaratIsPlaying) {
					game_play_count++;
					GameLogManager.instance.log("horse_betting_play_baccarat", 1);
				}
				
				if (RootData.instance.m_bingoIsPlaying) {
					game_play_count++;
					GameLogManager.instance.log("horse_betting_play_bingo", 1);
				}
				
				GameLogManager.instance.log("horse_betting_play_other_games_count", game_play_count);
			}

			// 베팅창으로 이동 처리
			if (UserData.instance.GetBettingData(RootData.instance.m_CurrentRaceData.endDate, m_number1, m_number2, m_number3) == null) {
				// A trio that already has a bet opens nothing. A new bet lights the title and the
				// bet markers before the modal opens, and BettingCancel returns them to the stored
				// state.
				Debug.Log("GetBettingData : ["+m_number1+"]["+m_number2+"]["+m_number3+"]");
				//베팅하기
				SpriteNumber.spriteName = "[DV]1_derby(double)-list_title_" + m_number3;
				// The modal receives the current moving rate. It calls back with the index of the
				// chosen stake, or cancels.
				FrameModalBetting pop = (FrameModalBetting)RootData.instance.m_RootView.AttachFrame(FRAME_NAME.ModalBetting);
				pop.SetTrioData(gameObject.name, m_number1, m_number2, m_number3, m_currentBetRate);
				pop.SetCallback(BettingComplete, BettingCancel);

				SpriteBetOn.SetActive(true);
				SpriteBetMy.SetActive(true);
			}
		}
	}

	private void BettingCancel()
	{
		UpdateMoneyLabel();
	}

	public void BettingComplete(int index)
	{
		/** INIT : Set Data **/
		RaceData c_raceData = RootData.instance.m_CurrentRaceData;  //현재 경마 데이터 가져옴.
		// index selects the stake from the derbyBet list of the player's class table.
		long bet_money = UserData.instance.MyClassTableData.derbyBet[index];


		// Repeat bets on the trio add to the same BettingData. money becomes the sum of all
		// stakes, while betRate stays the opening rate m_betRate.
		if (m_bettingData == null) {
			m_bettingData = new BettingData();
			m_bettingData.raceIndex = c_raceData.idx;
			m_bettingData.endDate = c_raceData.endDate;
			m_bettingData.type = (int)BettingType.TICKETTYPE_TRIPLE;
			m_bettingData.betRate = m_betRate.ToString();
			m_bettingData.number = new List<List<int>>();
			m_bettingData.number.Add(new List<int> ());
			m_bettingData.number[0].Add(m_number1);
			m_bettingData.number[0].Add(m_number2);
			m_bettingData.number[0].Add(m_number3);
		}
		
		m_bettingData.money += (int)bet_money; 
		UserData.instance.AddBettingData(m_bettingData);
		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.BettingUpdate,null,null);


		// GameLog
		RootData.instance.m_RootView.ApplyExp(GameType.Derby, 1);
		// Game Log END
		
		//보유 머니 감소
		UserData.instance.SetMoney(-bet_money);

		// The race result is already in RaceData, so the payout is booked when the bet is placed.
		// The bet pays if the top three ranks hold these three horses in any of the six orders.
		// The payout is Round(triple_ * this stake): triple_ 12.5 and a stake of 1000 give 12500.
		if (c_raceData.result.ranks[0] == m_number1 && c_raceData.result.ranks[1] == m_number2 && c_raceData.result.ranks[2] == m_number3)	//123순서 맞을때
		{	
			long reward = (long)Math.Round(c_raceData.result.triple_ * bet_money);//----이기면 보상.. 보상=> [배당]*베팅금
			UserData.instance.AddRaceReward(c_raceData.endDate,reward);  //---합계를 넣어서 보상방식을 한번에 처리
		} else if (c_raceData.result.ranks[0] == m_number1 && c_raceData.result.ranks[1] == m_number3 && c_raceData.result.ranks[2] == m_number2){
			long reward = (long)Math.Round(c_raceData.result.triple_ * bet_money);//----이기면 보상.. 보상=> [배당]*베팅금
			UserData.instance.AddRaceReward(c_raceData.endDate,reward);  //---합계를 넣어서 보상방식을 한번에 처리
		} else if (c_raceData.result.ranks[0] == m_number2 && c_raceData.result.ranks[1] == m_number3 && c_raceData.result.ranks[2] == m_number1){
			long reward = (long)Math.Round(c_raceData.result.triple_ * bet_money);//----이기면 보상.. 보상=> [배당]*베팅금
			UserData.instance.AddRaceReward(c_raceData.endDate,reward);  //---합계를 넣어서 보상방식을 한번에 처리
		} else if (c_raceData.result.ranks[0] == m_number2 && c_raceData.result.ranks[1] == m_number1 && c_raceData.result.ranks[2] == m_number3){
			long reward = (long)Math.Round(c_raceData.result.triple_ * bet_money);//----이기면 보상.. 보상=> [배당]*베팅금
			UserData.instance.AddRaceReward(c_raceData.endDate,reward);  //---합계를 넣어서 보상방식을 한번에 처리
		} else if (c_raceData.result.ranks[0] == m_number3 && c_raceData.result.ranks[1] == m_number1 && c_raceData.result.ranks[2] == m_number2){
			long reward = (long)Math.Round(c_raceData.result.triple_ * bet_money);//----이기면 보상.. 보상=> [배당]*베팅금
			UserData.instance.AddRaceReward(c_raceData.endDate,reward);  //---합계를 넣어서 보상방식을 한번에 처리
		} else if (c_raceData.result.ranks[0] == m_number3 && c_raceData.result.ranks[1] == m_number2 && c_raceData.result.ranks[2] == m_number1){
			long reward = (long)Math.Round(c_raceData.result.triple_ * bet_money);//----이기면 보상.. 보상=> [배당]*베팅금
			UserData.instance.AddRaceReward(c_raceData.endDate,reward);  //---합계를 넣어서 보상방식을 한번에 처리
		}
		
		//베팅된 항목을 리스트로 데이터 갱신 처리(명시적으로 쓰기)
		//update
		UpdateMoneyLabel();

		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo,null,null);
		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.BettingComplete,null,null);

		// From here on, UpdateBetRate keeps reporting this trio's rate to the view.
		isItemBetted = true;
		transform.parent.parent.parent.GetComponent<BettingTrioView>().AddTrioBettedItemIndex(new int[]{m_number1, m_number2, m_number3}, m_currentBetRate.ToString("#.##"));

		UserData.instance.AddDailyMissionCount((int)DailyMissionType.DAILY_MISSION_TYPE_DERBY_TRIO, 1);
		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo,null,null);
	}
	
	private void UpdateMoneyLabel()
	{
		// With no bet, the money widgets are hidden and the title number turns gray.
		if(m_bettingData == null)
		{
			LabelBetMoney.text = string.Empty;
			SpriteBetMoney.SetActive(false);
			SpriteBetOn.SetActive(false);
			SpriteBetMy.SetActive(false);
			SpriteNumber.spriteName = "[DV]1_derby(double)-list_title_" + m_number3 + "_gray";
		}
		else
		{
			LabelBetMoney.text = UtilString.MoneySimpleFormat(m_bettingData.money);
			SpriteBetMoney.SetActive(true);
			SpriteBetOn.SetActive(true);
			SpriteBetMy.SetActive(true);
			SpriteNumber.spriteName = "[DV]1_derby(double)-list_title_" + m_number3;
		}
	}
}
