/*
 * Drives one row of a single-ticket horse betting list. CreateUI must run first to cache the child
 * labels, sprites and the type and gauge containers. SetData then fills the row from a
 * RaceInfoCommonData entry, finds any saved BettingData for the current race's endDate and this
 * row's number, picks a BettingRateTableData row and applies colors through setBettingState. While
 * the race clock runs, UpdateBetRate scales the starting rate by a blend of table entries, and
 * Update blinks the rate while SetBetRateStatus has flicker on. OnClickBetting opens the betting
 * modal, whose callbacks BettingComplete and BettingCancel record the stake or refresh the money
 * display.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Xml.Serialization;
using LitJson;

/// <summary>
/// Every UI field stays null until CreateUI runs, so SetData, setBettingState, UpdateMoneyLabel and
/// Update all depend on it being called first.
/// </summary>
public class BettingSingleListItem : MonoBehaviour, IBetRateRow
{
	/*
	 * Attribute Type
	 */
	private UILabel LabelName;
	private UILabel LabelGauge;
	private UILabel LabelType;
	private UILabel LabelBetMoney;
	private UILabel LabelBetRate;

	private UISprite	SpriteNumber;
	private UISprite	SpriteCondition;
	private UISprite	SpriteBetRate;

	private GameObject	SpriteBetMoney;
	private GameObject	SpriteBetOn;
	private GameObject	SpriteBetMy;

	private	Transform type;
	private Transform gauge;
	
	private BettingData m_bettingData;
	private RaceInfoCommonData m_data;
	private BettingRateTableData m_bettingRateData;


	private int m_number;
	private float m_betRate;	// initial rate for the present race time
	private float m_currentBetRate;	//rate that changes according to time
	/// <summary>
	/// isFlicker, nextFlickTime and isShowBetRate drive the blink in Update. isShowBetRate holds
	/// the visibility applied at the next toggle and flips after each one.
	/// </summary>
	private bool isFlicker;
	private float nextFlickTime;
	private bool isShowBetRate = true;
	private bool isHint;

	/// <summary>
	/// BettingComplete sets this to true. While it is true, each UpdateBetRate call resends this
	/// row's current rate to the parent BettingSingleView.
	/// </summary>
	public bool isItemBetted;

	private Color PRIME_DESCRIPT_COLOR  = new Color(1, 0.8f, 0);
	private Color ON_BETTING_DESCRIPT_COLOR  = new Color(0.73f, 0.92f, 0);
	private Color OFF_BETTING_DESCRIPT_COLOR  = new Color(0.76f, 0.76f, 0.76f);
	
	private Color BETTING_RATE_HIGH_COLOR = new Color(0.61f, 0.69f, 1f); // 랭크-블루
	private Color BETTING_RATE_LOW_COLOR = new Color(1, 0.54f, 0.5f); // 랭크-레드
	private Color BETTING_RATE_NORMAL_COLOR = new Color(0.04f, 0.93f, 0);  // 녹색
	
	/** FRAME UPDATE **/
	private void Update() {
		// Once per second while flickering, applies isShowBetRate to the rate label and sprite and
		// then flips it, so they alternate between shown and hidden.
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
		// These child names must match the row's hierarchy, because later methods use the cached
		// references without null checks.
		LabelName = transform.FindChild("label_name").GetComponent<UILabel>();
		LabelGauge = transform.FindChild("label_gauge").GetComponent<UILabel>();
		LabelType = transform.FindChild("label_type").GetComponent<UILabel>();
		LabelBetMoney = transform.FindChild("label_bet_money").GetComponent<UILabel>();
		LabelBetRate = transform.FindChild("label_bet_rate").GetComponent<UILabel>();

		SpriteNumber = transform.FindChild("sprite_number").GetComponent<UISprite>();
		SpriteCondition = transform.FindChild("sprite_condition").GetComponent<UISprite>();
		SpriteBetRate = transform.FindChild("sprite_bet_rate").GetComponent<UISprite>();

		SpriteBetMoney = transform.FindChild("sprite_bet_money").gameObject;
		SpriteBetOn = transform.FindChild("sprite_bet_on").gameObject;
		SpriteBetMy = transform.FindChild("sprite_bet_my").gameObject;

		// type holds item_0 to item_3, which setType toggles. gauge holds item_0 to item_19, which
		// SetData lights.
		type = transform.FindChild("type");
		gauge = transform.FindChild("gauge");
	}

	
	/* ------------------------------------------------------
	 * SetData 
	 * 기능 : 데이터 처리
	 * 파라미터 : 아이템 인덱스(0부터 시작), 데이터, 베팅 비율
	 *------------------------------------------------------ */
	public void SetData(int index, RaceInfoCommonData data, float betRate)
	{
		m_data = data;
		// This base rate stays fixed for the row, and UpdateBetRate multiplies it by the
		// time-based table factor.
		m_betRate = betRate;

		// The row number is one-based, so index 0 becomes number 1. That number feeds the title
		// sprite, the saved-bet lookup, the modal and the win check.
		m_number = index+1;
		LabelName.text = data.hname;
		LabelGauge.text = data.p_r.ToString();
		LabelType.text = data.h_k.ToString();
		LabelBetRate.text = "x" + betRate;
		
		/*-(숫자 스프라이트)-----*/
		SpriteNumber.spriteName = "[DV]1_derby(single)-list_title_" + m_number;
		SpriteCondition.spriteName = "[DV]1_derby(single)-list_1condition_icon_" + data.c_d;

		LabelBetRate.gameObject.SetActive(true);
		SpriteBetRate.gameObject.SetActive(true);

		/*--베팅 관련- 중복 인덱스 참조 처리 ------*/
		m_bettingData = UserData.instance.GetBettingData(RootData.instance.m_CurrentRaceData.endDate, m_number);

		// This call must follow the lookup above so the money label and bet sprites reflect
		// whether this row already holds a bet.
		UpdateMoneyLabel();
		
		// Resetting this to 0 means that, if flicker is on, Update toggles on the very next frame.
		nextFlickTime = 0;
		isHint = false;


		// p_r must parse as an integer or int.Parse throws. Each 10 points lights two gauge cells:
		// p_r 75 gives 150 / 10 = 15 of the 20 cells, and any value of 100 or more lights all 20.
		int p_r = int.Parse(data.p_r);
		int dan = p_r * 2 / 10;
		for (int i=0; i<20; i++)
		{
			gauge.FindChild("item_"+i).gameObject.SetActive(dan > i);
		}
		
		// Each of these exact h_k strings lights a fixed pattern of the four type items. Any other
		// string, including a different casing, turns all four off.
		if (data.h_k.Equals("Fast Starter")) {
			setType(true, true, false, false);
		}
		else if (data.h_k.Equals("Stalker")) {
			setType(true, false, true, false);
			
		}
		else if (data.h_k.Equals("Closer")) {
			setType(false, false, true, true);
		}
		else if (data.h_k.Equals("Front Runner")) {
			setType(true, false, false, false);
		}
		else if (data.h_k.Equals("Even Paced")) {
			setType(true, false, false, true);
		}
		else {
			setType(false, false, false, false);
		}
		
		
		// Chooses the rate table row by summing the race idx, hno and p_r modulo the table size,
		// so the same race and horse always get the same row. For example, idx 3, hno 5 and p_r 70
		// with 12 rows give 78 % 12 = 6.
		int index1 = (RootData.instance.m_CurrentRaceData.idx + data.hno + p_r) % MgrTable.GetList<BettingRateTableData>().Count;
		m_bettingRateData = MgrTable.GetList<BettingRateTableData>()[index1];

		
		// This runs last because it reads m_data and m_bettingData, which are set above.
		setBettingState();
	}

	// ##### TYPE LABEL #####
	private void setType(bool a, bool b, bool c, bool d) {
		// The four flags map in order to the type children item_0 through item_3.
		type.FindChild("item_0").gameObject.SetActive(a);
		type.FindChild("item_1").gameObject.SetActive(b);
		type.FindChild("item_2").gameObject.SetActive(c);
		type.FindChild("item_3").gameObject.SetActive(d);
	}



	/* ------------------------------------------------------
	 * UpdateBetRate 
	 * 기능 : 베팅비률 갱신
	 * 파라미터 : double pass_rate: 100#에서 진행되고 있는 퍼센트 비율 
	 *------------------------------------------------------ */
	public float UpdateBetRate(double passRate)
	{
		// Without a table row or its rateArray, the method logs and returns 0, leaving the label
		// and m_currentBetRate unchanged.
		if (m_bettingRateData == null || m_bettingRateData.rateArray == null)
		{
			Debug.Log("error check 0: " + m_bettingRateData);
			Debug.Log("error check 1: " + (m_bettingRateData == null ? null : m_bettingRateData.rateArray));
			Debug.Log("error check 2: " + (m_bettingRateData == null || m_bettingRateData.rateArray == null ? 0 : m_bettingRateData.rateArray.Length));
			Debug.Log("Error!!!!!");
			return 0f;
		}

		// Walks the rate table by passRate: whole part of rateArray.Length * passRate picks the
		// entry, the fraction becomes the blend factor. Example: 10 entries, passRate 0.45
		// gives 4.5001, so entries 4 and 5 blended by 0.5001.
		float scale = m_bettingRateData.rateArray.Length * 0.1f;
		// The 0.0001 nudge keeps a whole result such as 4 from landing on 3.9999.
		double position = scale * passRate*10 + 0.0001;
		
		int index0 = (int)position;
		// Clamps to the last entry so passRate of 1 or more cannot index past the table; when
		// clamped, index1 equals index0 and the rate stays on the final entry.
		index0 = m_bettingRateData.rateArray.Length - 1 <= index0 ? m_bettingRateData.rateArray.Length - 1 : index0;
		int index1 = m_bettingRateData.rateArray.Length - 1 <= index0 ? index0 : index0 + 1;
		
		// Entries are strings, parsed with the invariant culture so a dot decimal separator is
		// read the same under any device locale.
		float nowValue = float.Parse(m_bettingRateData.rateArray[index0], CultureInfo.InvariantCulture);
		float nextValue = float.Parse(m_bettingRateData.rateArray[index1], CultureInfo.InvariantCulture);
		// The fractional part of position is the blend weight between the two neighbouring
		// entries.
		float ratio = (float)(position - (int)position);
		float rate = Mathf.Lerp(nowValue, nextValue, ratio);

		// The shown rate is the base rate times the blended factor: base 2.5 and factor 1.2 give
		// 3, displayed as x3. The "#.##" format drops trailing zeros, and a rate of 0 shows as a
		// bare x.
		m_currentBetRate = m_betRate * rate;

		LabelBetRate.text = "x" + m_currentBetRate.ToString("#.##");

		// Keeps the parent's record of this bet in step with the changing rate. The array
		// {m_number,0,0} fills only the first slot, since this is a single ticket.
		if (isItemBetted) {
			transform.parent.GetComponent<BettingSingleView>().AddSingleBettedItemIndex(new int[]{m_number,0,0}, m_currentBetRate.ToString("#.##"));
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
		// Because the incoming type is replaced by 0, every call takes the first case.
		type = 0;
		
		switch(type)
		{
			case 0:
				LabelBetRate.color = GameDefine.BETTING_RATE_NORMAL_COLOR;
				SpriteBetRate.spriteName = "[DV]1_derby(double)-list_1rate-on_1green";
				LabelBetRate.color = BETTING_RATE_NORMAL_COLOR;
				break;
			case 1:
				LabelBetRate.color = GameDefine.BETTING_RATE_LOW_COLOR;
				SpriteBetRate.spriteName = "[DV]1_derby(double)-list_1rate-on_2red";
				LabelBetRate.color = BETTING_RATE_LOW_COLOR;
				break;
			case 2:
				LabelBetRate.color = GameDefine.BETTING_RATE_HIGH_COLOR;
				SpriteBetRate.spriteName = "[DV]1_derby(double)-list_1rate-on_3blue";
				LabelBetRate.color = BETTING_RATE_HIGH_COLOR;
				break;
		}

		// When flicker was already on and stays on, nothing is reset, so an ongoing blink keeps
		// its timing. Otherwise the rate is made visible and the next toggle is set one second
		// ahead.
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
		// During Racing, only a sound and an alert play. States other than Racing and Betting do
		// nothing.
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
				// This logging happens only before the first bet for this race's endDate. Each
				// side game that is playing logs its own event and adds one to the count.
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
			if (UserData.instance.GetBettingData(RootData.instance.m_CurrentRaceData.endDate, m_number) == null) {
				//베팅하기
				FrameModalBetting pop = (FrameModalBetting)RootData.instance.m_RootView.AttachFrame(FRAME_NAME.ModalBetting);
				pop.SetSingleData(gameObject.name, m_number, m_currentBetRate);
				pop.SetCallback(BettingComplete, BettingCancel);

				SpriteBetOn.SetActive(true);
				SpriteBetMy.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Cancel changes no data. It only redraws the money label and bet sprites from m_bettingData.
	/// </summary>
	private void BettingCancel()
	{
		UpdateMoneyLabel();
	}

	/// <summary>
	/// index selects the stake from derbyBet in the player's class table. A repeat bet on the same
	/// row adds to the existing BettingData instead of creating a second one.
	/// </summary>
	public void BettingComplete(int index)
	{
		/** INIT : Set Data **/
		RaceData c_raceData = RootData.instance.m_CurrentRaceData;  //현재 경마 데이터 가져옴.
		long bet_money = UserData.instance.MyClassTableData.derbyBet[index];


		// A new record stores the base m_betRate as text, not the time-scaled m_currentBetRate,
		// and lists this row's number as the only pick.
		if (m_bettingData == null) {
			m_bettingData = new BettingData();
			m_bettingData.raceIndex = c_raceData.idx;
			m_bettingData.endDate = c_raceData.endDate;
			m_bettingData.type = (int)BettingType.TICKETTYPE_SINGLE;
			m_bettingData.betRate = m_betRate.ToString();
			m_bettingData.number = new List<List<int>>();
			m_bettingData.number.Add(new List<int> ());
			m_bettingData.number[0].Add(m_number);
		}
		
		// The long stake is cast to int before it is added to the running total.
		m_bettingData.money += (int)bet_money;//이전에 베팅했는지 유무와 상관 업시 추가돼야 함.
		UserData.instance.AddBettingData(m_bettingData);
		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.BettingUpdate,null,null);


		// GameLog
		RootData.instance.m_RootView.ApplyExp(GameType.Derby, 1);
		// Game Log END
		
		//보유 머니 감소
		UserData.instance.SetMoney(-bet_money);
		//당첨시 머니 추가
		//--(단승 1등 맞췄을때만 증가 )--------------------------------			
		if (RootData.instance.m_CurrentRaceData.result.ranks[0] == this.m_number) {  //------1등 맞췄을때
			// The reward is settled at bet time from the race result already present. If ranks[0]
			// equals this row's number, the reward is single_ times the stake, rounded: single_
			// 3.4 and a stake of 1000 give 3400.
			long reward = (long)Math.Round(c_raceData.result.single_ * bet_money);//----이기면 보상.. 보상=> [배당]*베팅금
			UserData.instance.AddRaceReward(c_raceData.endDate,reward);  //---합계를 넣어서 보상방식을 한번에 처리
		}
		
		//베팅된 항목을 리스트로 데이터 갱신 처리(명시적으로 쓰기)
		//update
		UpdateMoneyLabel();

		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo,null,null);
		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.BettingComplete,null,null);

		// This registers the bet with the parent at the current rate, and later UpdateBetRate
		// calls keep that entry refreshed.
		transform.parent.GetComponent<BettingSingleView>().AddSingleBettedItemIndex(new int[]{m_number,0,0}, m_currentBetRate.ToString("#.##"));
		isItemBetted = true;

		UserData.instance.AddDailyMissionCount((int)DailyMissionType.DAILY_MISSION_TYPE_DERBY_SINGLE, 1);
		RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo,null,null);

		// By this point m_bettingData is non-null, so the row switches to the betted colors.
		setBettingState();
	}

	/// <summary>
	/// The two branches differ only in whether the betted or unbetted color is applied to the
	/// labels, gauge and type items. Both reset the condition sprite and hide the four hint
	/// objects, so each refresh clears any hint.
	/// </summary>
	public void setBettingState() {
		if (m_bettingData != null)
		{
			LabelName.color = ON_BETTING_DESCRIPT_COLOR;
			LabelGauge.color = ON_BETTING_DESCRIPT_COLOR;
			LabelType.color = ON_BETTING_DESCRIPT_COLOR;
			
			for (int i=0; i<20; i++)
			{
				gauge.FindChild("item_"+i).GetComponent<UISprite>().color = ON_BETTING_DESCRIPT_COLOR;
			}
			
			type.FindChild("item_0").GetComponent<UISprite>().color = ON_BETTING_DESCRIPT_COLOR;
			type.FindChild("item_1").GetComponent<UISprite>().color = ON_BETTING_DESCRIPT_COLOR;
			type.FindChild("item_2").GetComponent<UISprite>().color = ON_BETTING_DESCRIPT_COLOR;
			type.FindChild("item_3").GetComponent<UISprite>().color = ON_BETTING_DESCRIPT_COLOR;
			/*---------------------------------------*/
			SpriteCondition.spriteName = "[DV]1_derby(single)-list_1condition_icon_" + m_data.c_d;
			transform.FindChild("sprite_hint_animation_0").gameObject.SetActive(false);
			transform.FindChild("sprite_hint_animation_1").gameObject.SetActive(false);
			transform.FindChild("sprite_hint_arrow").gameObject.SetActive(false);
			transform.FindChild("sprite_hint_focus").gameObject.SetActive(false);
		}
		else
		{
			LabelName.color = OFF_BETTING_DESCRIPT_COLOR;
			LabelGauge.color = OFF_BETTING_DESCRIPT_COLOR;
			LabelType.color = OFF_BETTING_DESCRIPT_COLOR;
			
			for (int i=0; i<20; i++)
			{
				gauge.FindChild("item_"+i).GetComponent<UISprite>().color = OFF_BETTING_DESCRIPT_COLOR;
			}
			
			type.FindChild("item_0").GetComponent<UISprite>().color = OFF_BETTING_DESCRIPT_COLOR;
			type.FindChild("item_1").GetComponent<UISprite>().color = OFF_BETTING_DESCRIPT_COLOR;
			type.FindChild("item_2").GetComponent<UISprite>().color = OFF_BETTING_DESCRIPT_COLOR;
			type.FindChild("item_3").GetComponent<UISprite>().color = OFF_BETTING_DESCRIPT_COLOR;
			/*---------------------------------------*/
			SpriteCondition.spriteName = "[DV]1_derby(single)-list_1condition_icon_" + m_data.c_d;

			transform.FindChild("sprite_hint_animation_0").gameObject.SetActive(false);
			transform.FindChild("sprite_hint_animation_1").gameObject.SetActive(false);
			transform.FindChild("sprite_hint_arrow").gameObject.SetActive(false);
			transform.FindChild("sprite_hint_focus").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the money label and bet sprites when there is no bet. Otherwise it shows the
	/// accumulated stake in short money format.
	/// </summary>
	private void UpdateMoneyLabel()
	{
		if(m_bettingData == null)
		{
			LabelBetMoney.text = string.Empty;
			SpriteBetMoney.SetActive(false);
			SpriteBetOn.SetActive(false);
			SpriteBetMy.SetActive(false);
		}
		else
		{
			LabelBetMoney.text = UtilString.MoneySimpleFormat(m_bettingData.money);
			SpriteBetMoney.SetActive(true);
			SpriteBetOn.SetActive(true);
			SpriteBetMy.SetActive(true);
		}
	}
}
