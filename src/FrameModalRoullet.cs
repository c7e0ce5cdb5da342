/*
 * Runs a roulette modal with a ticket-funded machine and a cash-funded machine, only one slid into
 * view at a time. OnInit finds child parts, initializes both machines and takes the mega-win
 * threshold as the largest amount among the cash roulette table's first CELL_COUNT rows. OnEnter
 * passes each machine a state callback and opens the coupon side when the user has tickets,
 * otherwise the cash side. A spin click disables its button and calls the machine's OnSpin.
 * PlayRewardAnimation shows a three-tier reward overlay, and CloseRewardPopup resets the bet and
 * hides the overlay.
 */
using UnityEngine;
using System.Collections;

public class FrameModalRoullet : FrameBase {
	
	private RoulletMachine MachineCoupon;
	private RoulletMachine MachineCash;
	private GameObject panelCouponControl;
	private GameObject panelCashConrol;
	private UISprite panelBackground;
	private GameObject collectButton;
	
	private UISpriteAnimation animation_win_light;
	private UISprite sprite_win_word;
	private DynamicLabel label_win_reward;
	
	/// <summary>
	/// Largest cash table amount; a reward at or above it is the top tier.
	/// </summary>
	private long m_megaWinAmt;
	
	private int couponBetCount;
	/// <summary>
	/// The middle tier starts at this fraction of the top threshold: with 1000 as the top amount,
	/// rewards from 250 to 999 are tier 1.
	/// </summary>
	private float m_bigWinRate = 0.25f;
	private int cashBetCount = 1;
	/// <summary>
	/// Starts at -1 so the first showMachine call always animates; 0 means coupon side, 1 means
	/// cash side.
	/// </summary>
	private int currentType = -1;
	
	/// <summary>
	/// Limits apply to the coupon bet only; cashBetCount is never reassigned in this class, so a
	/// cash spin always bets 1.
	/// </summary>
	private int MIN_BET = 1;
	private int MAX_BET = 100;
	private int BET_UNIT = 1;
	
	private System.Collections.Generic.List<RoulletMachine> m_listRoulletMachine = new System.Collections.Generic.List<RoulletMachine>();
	
	public FrameModalRoullet()
	{

	}
	
	void Awake () { }
	void Start () { }
	void Update () { }
	
	
	public override void OnInit (RootBase root)
	{	
		base.OnInit (root);
		
		m_Name = FRAME_NAME.ModalRoullet;
		m_Type = FRAME_TYPE.Modal;
		
		MachineCoupon = transform.FindChild ("RoulletMachineFree").GetComponent<RoulletMachine> ();
		MachineCash = transform.FindChild ("RoulletMachineCash").GetComponent<RoulletMachine> ();
		panelCouponControl = transform.FindChild ("PanelCouponControl").gameObject;
		panelCashConrol = transform.FindChild ("PanelCashControl").gameObject;
		panelBackground = transform.FindChild ("background/sprite").GetComponent<UISprite> ();
		
		MachineCoupon.Init (true);
		MachineCash.Init (false);
		
		System.Collections.Generic.List<CashRoulletTableData> list = MgrTable.GetList<CashRoulletTableData>();
		m_megaWinAmt = 0;
		// Reads rows 0 to CELL_COUNT-1, so the table must hold at least CELL_COUNT rows.
		for (int i=0; i<RoulletDefine.CELL_COUNT; i++) {
			m_megaWinAmt = list[i].amount > m_megaWinAmt ? list[i].amount : m_megaWinAmt;
		}
		
		animation_win_light = transform.FindChild ("AnimationManager/sprite_animation_win_light").GetComponent<UISpriteAnimation> ();
		sprite_win_word = transform.FindChild ("AnimationManager/sprite_win_word").GetComponent<UISprite> ();
		label_win_reward = transform.FindChild ("AnimationManager/label_win_reward").GetComponent<DynamicLabel> ();
		collectButton = transform.FindChild ("AnimationManager/button_collect").gameObject;
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		
		MachineCoupon.Enter(UpdateCouponState);
		MachineCash.Enter(UpdateCashState);

		if (UserData.instance.m_ticket > 0) {
			InitCouponState();
			showMachine (0);
		}
		else {
			showMachine (1);
			InitCashState();
		}
		// Reward overlay starts hidden on every entry.
		hide();
		
		m_Root.Notify (NOTIFICATION_TYPE.ShowIAMPopup, POSITION_KEYWORD.ROULLETTE_POPUP);
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
	}
	
	public void CloseRewardPopup(){
		// The bet is reset to the smaller of the cap and the remaining tickets: 250 tickets gives
		// 100, 7 gives 7, 0 gives 0.
		setCouponBetCount(Mathf.Min (MAX_BET, UserData.instance.m_ticket));
		hide();
		m_Root.Notify(NOTIFICATION_TYPE.UpdateUserInfo);
		m_Root.Notify(NOTIFICATION_TYPE.EffectReward, EffectGoldType.NONE);
		
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
	}
	
	private void hide(){
		transform.FindChild("AnimationManager").gameObject.SetActive(false);
		collectButton.SetActive(false);
		animation_win_light.gameObject.SetActive(false);
		sprite_win_word.gameObject.SetActive(false);
		label_win_reward.gameObject.SetActive(false);
		
	}

	public override void OnLeave ()
	{
		base.OnLeave();
		
		// Besides the base leave, this frame deactivates its own game object, then asks the root
		// view to refresh user info and play the class-up effect.
		gameObject.SetActive (false);
		
		RootData.instance.m_RootView.Notify (NOTIFICATION_TYPE.UpdateUserInfo);
		RootData.instance.m_RootView.Notify (NOTIFICATION_TYPE.EffectClassUp);
	}

	public void OnClose()
	{
		m_Root.DetachFrame(FRAME_NAME.ModalRoullet);
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
	}
	
	public void PlayRewardAnimation(long rewardMoney){
		StartCoroutine (delayAnimation(rewardMoney));
	}
	
	
	/// <summary>
	/// Chooses tier 2 for reward at or above m_megaWinAmt, tier 1 from m_megaWinAmt times
	/// m_bigWinRate, otherwise tier 0. With a top amount of 1000, rewards of 1000, 300 and 100 give
	/// tiers 2, 1 and 0. Higher tiers add more coin effects and a longer count-up.
	/// </summary>
	private IEnumerator delayAnimation(long rewardMoney){
		transform.FindChild("AnimationManager").gameObject.SetActive(true);
		int winType = 0;
		if (rewardMoney >= m_megaWinAmt){
			MgrSound.Instance.PlaySound(CommonSound.COMMON_GAME_WIN_3, SoundLayer.Popup);
			winType = 2;
		}
		else if (rewardMoney >=(m_megaWinAmt * m_bigWinRate)){
			MgrSound.Instance.PlaySound(CommonSound.COMMON_GAME_WIN_2, SoundLayer.Popup);
			winType = 1;
		}
		else{
			//0.1초 간격으로 5회
			EffectCoinManager.instance.Play(transform.FindChild("AnimationManager").transform ,2,5,5,0.1f);
			MgrSound.Instance.PlaySound(CommonSound.COMMON_GAME_WIN_0, SoundLayer.Popup);
		}
		
		sprite_win_word.MakePixelPerfect();
		// Zero scale is applied after MakePixelPerfect so the half-second bounce tween grows the
		// word from nothing to full size.
		sprite_win_word.transform.localScale = new Vector3(0,0,0);
		TweenScale.Begin(sprite_win_word.gameObject, 0.5f, new Vector3(1,1,1)).method = UITweener.Method.BounceIn;
		sprite_win_word.gameObject.SetActive (true);
		animation_win_light.gameObject.SetActive(true);
		
		// The reward label appears 0.3 seconds after the word.
		yield return new WaitForSeconds (0.3f);
		label_win_reward.gameObject.SetActive(true);
		// Count-up time is 0.5, 1.5 or 2.0 seconds for tiers 0, 1 and 2.
		if (winType == 0) 
		{
			label_win_reward.SetValue(0, rewardMoney,0.5f);
		}
		else if (winType == 1) 
		{
			EffectCoinManager.instance.Play(transform.FindChild("AnimationManager").transform ,2,10,10,0.1f);
			label_win_reward.SetValue(0, rewardMoney,1.5f);
		}
		else if (winType == 2) 
		{
			EffectCoinManager.instance.Play(transform.FindChild("AnimationManager").transform ,2,15,20,0.1f);
			label_win_reward.SetValue(0, rewardMoney,2.0f);
		}
		// Waits for the label's own count-up time, then writes the final amount with a dollar sign
		// so the exact value shows whatever the last counted frame was.
		yield return new WaitForSeconds (label_win_reward.GetDestTime());
		label_win_reward.label.text = "$" + UtilString.CommaFormat(rewardMoney.ToString());
		collectButton.SetActive(true);
		
		// Three off/on blinks at half-second steps, ending with the label visible, about 3.5
		// seconds in all.
		yield return new WaitForSeconds (0.5f);
		label_win_reward.gameObject.SetActive(false);
		yield return new WaitForSeconds (0.5f);
		label_win_reward.gameObject.SetActive(true);
		yield return new WaitForSeconds (0.5f);
		label_win_reward.gameObject.SetActive(false);
		yield return new WaitForSeconds (0.5f);
		label_win_reward.gameObject.SetActive(true);
		yield return new WaitForSeconds (0.5f);
		label_win_reward.gameObject.SetActive(false);
		yield return new WaitForSeconds (0.5f);
		label_win_reward.gameObject.SetActive(true);
		yield return new WaitForSeconds (0.5f);
	}
	
	public void OnClickCouponSpin()
	{
		// With no tickets an alert replaces the spin.
		if (UserData.instance.m_ticket <= 0) 
		{
			m_Root.ShowAlert(StringTable.ALERT_TITLE_NOTICE,StringTable.ALERT_NOTENOUGH_TICKET,AlertButtonType.OK);
			return;
		}
		// The bet is clamped to the tickets held: a bet of 100 with 40 tickets spins 40.
		if (UserData.instance.m_ticket < couponBetCount) {
			setCouponBetCount(UserData.instance.m_ticket);
		}
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
		
		// Both the component and its visual state are disabled so the button cannot start a second
		// spin. Only UpdateCouponState and InitCouponState turn it back on.
		panelCouponControl.transform.FindChild("BtnSpin").GetComponent<UIButton>().enabled = false;
		panelCouponControl.transform.FindChild("BtnSpin").GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
		
		MachineCoupon.OnSpin (couponBetCount);
	}
	
	public void OnClickCashSpin()
	{
		// With too little cash an OK/Cancel alert carries a callback that opens the shop menu.
		if (UserData.instance.mCash < cashBetCount) 
		{
			System.Action cashShop = () =>
			{
				m_Root.Notify( NOTIFICATION_TYPE.ShowMenu, MenuType.Shop);
			};
			m_Root.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOTENOUGH_CASH_DECIDE, AlertButtonType.OK_CANCEL, cashShop);
			return;
		}
		
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
		
		panelCashConrol.transform.FindChild("BtnSpin").GetComponent<UIButton>().enabled = false;
		panelCashConrol.transform.FindChild("BtnSpin").GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
		
		MachineCash.OnSpin (cashBetCount);
	}
	
	public void OnClickCouponDec()
	{
		MgrSound.Instance.PlaySound(CommonSound.SLOT_BET_CHANGE, SoundLayer.Popup);
		
		// At or below the minimum, the bet becomes the smaller of 1 and the ticket count, so it is
		// 0 with no tickets. Otherwise it drops one unit: 5 gives 4, and 2 reaches 1 through this
		// branch.
		if (couponBetCount - BET_UNIT <= MIN_BET) {
			setCouponBetCount(Mathf.Min (MIN_BET, UserData.instance.m_ticket));
		}
		else {
			setCouponBetCount(BET_UNIT * ((couponBetCount - BET_UNIT) / BET_UNIT));
		}
	}
	
	public void OnClickCouponInc()
	{
		MgrSound.Instance.PlaySound(CommonSound.SLOT_BET_CHANGE, SoundLayer.Popup);
		
		// The fixed cap is checked before the ticket count: a bet of 100 stays 100, a bet of 7
		// with 7 tickets stays 7, and 7 with 20 tickets gives 8.
		if (couponBetCount + BET_UNIT > MAX_BET) {
			setCouponBetCount(MAX_BET);
		}
		else if (couponBetCount + BET_UNIT > UserData.instance.m_ticket) {
			setCouponBetCount(UserData.instance.m_ticket);
		}
		else {
			setCouponBetCount(BET_UNIT * ((couponBetCount + BET_UNIT) / BET_UNIT));
		}
	}
	
	public void OnClickCouponTab(){
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
		
		InitCouponState();
		
		showMachine(0);
	}
	
	public void OnClickCashTab(){
		MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
		
		InitCashState();
		
		showMachine(1);
	}
	
	/// <summary>
	/// Over 0.3 seconds the chosen machine fades in and slides to x -400 while the other fades out
	/// and slides to -1400; a repeat request for the visible side does nothing.
	/// </summary>
	private void showMachine(int type){
		if (currentType == type)
			return;
		
		if (type == 0) {
			TweenAlpha.Begin(MachineCoupon.gameObject, 0.3f, 1.0f);
			TweenAlpha.Begin(MachineCash.gameObject, 0.3f, 0.0f);
			TweenPosition.Begin (MachineCoupon.gameObject, 0.3f, new Vector3 (-400f, 0f, 0f)).method = UITweener.Method.EaseOut;
			TweenPosition.Begin (MachineCash.gameObject, 0.3f, new Vector3 (-1400f, 0f, 0f)).method = UITweener.Method.EaseOut;
		}
		
		else {
			TweenAlpha.Begin(MachineCoupon.gameObject, 0.3f, 0.0f);
			TweenAlpha.Begin(MachineCash.gameObject, 0.3f, 1.0f);
			TweenPosition.Begin (MachineCoupon.gameObject, 0.3f, new Vector3 (-1400f, 0f, 0f)).method = UITweener.Method.EaseOut;
			TweenPosition.Begin (MachineCash.gameObject, 0.3f, new Vector3 (-400f, 0f, 0f)).method = UITweener.Method.EaseOut;
		}
		
		currentType = type;
	}
	
	/// <summary>
	/// Keeps the field, the machine's reward display and the count label in step, so bet changes
	/// should go through here.
	/// </summary>
	private void setCouponBetCount(int value){
		couponBetCount = value;
		MachineCoupon.UpdateFreeRewardAmt(value);
		panelCouponControl.transform.FindChild("label_count").GetComponent<UILabel>().text = couponBetCount.ToString();
	}
	
	
	/// <summary>
	/// Same as InitCouponState except that it leaves the current bet untouched.
	/// </summary>
	private void UpdateCouponState(){
		panelCouponControl.transform.FindChild("BtnSpin").GetComponent<UIButton>().state = UserData.instance.m_ticket > 0 ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		panelCouponControl.transform.FindChild("BtnSpin").GetComponent<UIButton>().enabled = (UserData.instance.m_ticket > 0);
		panelBackground.spriteName = "[DV]roullet(2)-12_board_1-coupon";
		panelCouponControl.gameObject.SetActive(true);
		panelCashConrol.gameObject.SetActive(false);
		
		// The shown machine's panel sits two above this frame and the other one above, so the
		// shown machine draws in front.
		MachineCoupon.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 2;
		MachineCash.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
	}
	
	private void InitCouponState(){
		panelCouponControl.transform.FindChild("BtnSpin").GetComponent<UIButton>().state = UserData.instance.m_ticket > 0 ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		panelCouponControl.transform.FindChild("BtnSpin").GetComponent<UIButton>().enabled = (UserData.instance.m_ticket > 0);
		setCouponBetCount(Mathf.Min (MAX_BET, UserData.instance.m_ticket));
		panelBackground.spriteName = "[DV]roullet(2)-12_board_1-coupon";
		panelCouponControl.gameObject.SetActive(true);
		panelCashConrol.gameObject.SetActive(false);
		
		MachineCoupon.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 2;
		MachineCash.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
	}
	
	private void InitCashState(){
		panelCashConrol.transform.FindChild("label_count").GetComponent<UILabel>().text = cashBetCount.ToString();
		panelBackground.spriteName = "[DV]roullet(2)-12_board_2-cash";
		panelCouponControl.gameObject.SetActive(false);
		panelCashConrol.gameObject.SetActive(true);
		
		// This second write is the label's final text, the smaller of the bet and the cash held,
		// so 0 cash shows 0.
		panelCashConrol.transform.FindChild("label_count").GetComponent<UILabel>().text = Mathf.Min (cashBetCount, UserData.instance.mCash).ToString();
		
		MachineCoupon.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
		MachineCash.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 2;
		
	}
	
	/// <summary>
	/// Re-enables the cash spin button whatever the balance; OnClickCashSpin performs the cash
	/// check.
	/// </summary>
	private void UpdateCashState(){
		panelCashConrol.transform.FindChild("BtnSpin").GetComponent<UIButton>().state = UIButtonColor.State.Normal;
		panelCashConrol.transform.FindChild("BtnSpin").GetComponent<UIButton>().enabled = true;
		panelCashConrol.transform.FindChild("label_count").GetComponent<UILabel>().text = cashBetCount.ToString();
		panelBackground.spriteName = "[DV]roullet(2)-12_board_2-cash";
		panelCouponControl.gameObject.SetActive(false);
		panelCashConrol.gameObject.SetActive(true);
		
		panelCashConrol.transform.FindChild("label_count").GetComponent<UILabel>().text = Mathf.Min (cashBetCount, UserData.instance.mCash).ToString();
		
		MachineCoupon.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
		MachineCash.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 2;
	}
}
