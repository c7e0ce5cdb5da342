/*
 * Runs a high-low card round for a slot double-up. SetData turns table rows into weighted
 * card-number pools per outcome. Initialize rolls the outcome from the payout table for the
 * current streak and shows card1. Check then picks card0 to fit that outcome and the player's
 * guess, and starts delayCheck to update the streak, play effects and report through the result
 * callback. Awake must run before the others and SetData before Initialize, and m_winCount carries
 * the streak across rounds until Hide clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighLowMachine : MonoBehaviour
{
    private Card m_card0;
    private Card m_card1;

    private UISprite sprite_result;

    private UILabel LabelBest;
    private UILabel LabelWin;
    private UILabel LabelMessage;

	private UIButton ButtonUp;
	private UIButton ButtonDown;
	private UIButton ButtonPayOut;

    private UISpriteAnimation animation_flicker;

    System.Action<SlotState, object> m_stateCallback;
    System.Action<int, float> m_resultCallback;
    private SlotState m_resultType;

    private int m_cardNumber0;
    private int m_cardNumber1;

    private int m_winCount;
    private int m_winBestCount;

    /// <summary>
    /// Maps each outcome to a pool in which a card number appears once per weight point, so drawing
    /// a random entry favours heavily weighted numbers.
    /// </summary>
    private Dictionary<SlotState, List<int>> m_cardCombinations = new Dictionary<SlotState, List<int>>();

    void Awake()
    {
        m_card0 = transform.FindChild("card_0").GetComponent<Card>();
        m_card1 = transform.FindChild("card_1").GetComponent<Card>();

        sprite_result = transform.FindChild("sprite_result").GetComponent<UISprite>();

        LabelBest = transform.FindChild("label_best").GetComponent<UILabel>();
        LabelWin = transform.FindChild("label_win").GetComponent<UILabel>();
        LabelMessage = transform.FindChild("label_message").GetComponent<UILabel>();

		ButtonUp = transform.FindChild("ButtonPanel/button_up").GetComponent<UIButton>();
		ButtonDown = transform.FindChild("ButtonPanel/button_down").GetComponent<UIButton>();
		ButtonPayOut = transform.FindChild("ButtonPanel/button_payout").GetComponent<UIButton>();

		animation_flicker = transform.FindChild("ButtonPanel/animation").GetComponent<UISpriteAnimation>();
    }

    /// <summary>
    /// Each table row adds its number to the pools win, lose and tie times, so a row with number 7
    /// and win 3 puts three 7s in the win pool. Calling again replaces all three pools.
    /// </summary>
    public void SetData(System.Action<SlotState, object> stateCallback, System.Action<int, float> resultCallback)
    {
        m_stateCallback = stateCallback;
        m_resultCallback = resultCallback;

        List<SlotDoubleCardTableData> listData = MgrTable.GetList<SlotDoubleCardTableData>();
        List<int> winData = new List<int>();
        List<int> loseData = new List<int>();
        List<int> tieData = new List<int>();
        foreach (SlotDoubleCardTableData data in listData)
        {
            for (int i = 0; i < data.win; ++i)
                winData.Add(data.number);
            for (int i = 0; i < data.lose; ++i)
                loseData.Add(data.number);
            for (int i = 0; i < data.tie; ++i)
                tieData.Add(data.number);
        }

        UtilArray.Shuffle(ref winData);
        UtilArray.Shuffle(ref loseData);
        UtilArray.Shuffle(ref tieData);

        m_cardCombinations[SlotState.HIGHLOW_WIN] = winData;
        m_cardCombinations[SlotState.HIGHLOW_LOSE] = loseData;
        m_cardCombinations[SlotState.HIGHLOW_DRAW] = tieData;
    }

    public void Initialize()
    {
        // The best streak is kept in PlayerPrefs under the same key that delayCheck writes when a
        // new best is reached.
        m_winBestCount = PlayerPrefs.GetInt("slot_highlow_best", 0);
        LabelBest.text = m_winBestCount.ToString();

        LabelWin.text = "0";
        LabelMessage.text = string.Empty;

        // payout table에서 확률을 가져온 후, 결과를 정한다.
        SlotDoublePayTableData data = MgrTable.GetValue<SlotDoublePayTableData>("uid", Mathf.Min(9, m_winCount).ToString());

        // The payout row is looked up by streak length capped at 9, so every streak past nine
        // reuses row 9. The roll splits the unit range as tie, then win, then lose: with tie 0.1
        // and win 0.45, a roll of 0.05 is a draw, 0.3 a win and 0.7 a loss.
        float value = Random.Range(0.0f, 1.0f);
        if(value < data.tie)
        {
            m_resultType = SlotState.HIGHLOW_DRAW;
        }
        else if(value < (data.win + data.tie))
        {
            m_resultType = SlotState.HIGHLOW_WIN;
        }
        else
        {
            m_resultType = SlotState.HIGHLOW_LOSE;
        }

        // 결과에 때른 카드 넘버를 정한다.
        m_cardNumber1 = GetCardNumber1(m_resultType);

        if(GameDebug.LOG)
        {
            Debug.Log("<HIGH LOW RESULT> 승:" + m_winCount + ", 확률(0~1)" + value + ", 승률[" + data.win + ", " + data.lose + ", " + data.tie + "], 결과[" + m_resultType + ", " + m_cardNumber1 + "]");
        }

        m_card0.SetOriginScale(m_card0.transform.localScale);
        m_card1.SetOriginScale(m_card1.transform.localScale);
        // Only card1 gets its number here; card0 stays face down until Check chooses a number
        // consistent with the rolled outcome.
        m_card1.SetNum(m_cardNumber1);
        m_card0.SetState(Card.CardState.Flip);
        m_card1.SetState(Card.CardState.Opening);
    }

    public IEnumerator Show()
    {
        gameObject.SetActive(true);

        // The flicker intro and button reveal happen only at the start of a streak; on later
        // rounds the buttons keep their current state.
        if (m_winCount == 0)
        {
            ButtonUp.gameObject.SetActive(false);
            ButtonDown.gameObject.SetActive(false);
            ButtonPayOut.gameObject.SetActive(false);

            animation_flicker.gameObject.SetActive(true);
            animation_flicker.Reset();
            // Waits for three animation frames, for example 0.3 seconds at 10 frames per second.
            float delay = 3.0f / animation_flicker.framesPerSecond;
            yield return new WaitForSeconds(delay);

			ButtonUp.gameObject.SetActive(true);
			ButtonDown.gameObject.SetActive(true);
			ButtonPayOut.gameObject.SetActive(true);

            animation_flicker.gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Clearing the streak makes the next Initialize use payout row 0 and the next Show replay
        // the intro.
        m_winCount = 0;
    }

	/// <summary>
	/// After a win only payout is usable; after a loss or draw only the up and down guesses are,
	/// each button both toggled and given the matching visual state.
	/// </summary>
	public void SetPayoutButtonState(SlotState state)
	{
		bool isWin = state == SlotState.HIGHLOW_WIN;
		ButtonPayOut.enabled = isWin;
		ButtonPayOut.state = isWin ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		ButtonUp.enabled = !isWin;
		ButtonUp.state = !isWin ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		ButtonDown.enabled = !isWin;
		ButtonDown.state = !isWin ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
	}

    /// <summary>
    /// selectType 0 wins when card0 comes out higher than card1, and any other value wins when it
    /// comes out lower. A rolled win or loss places card0 on the needed side, and a draw copies
    /// card1.
    /// </summary>
    public void Check(int selectType)
    {
        if(m_resultType == SlotState.HIGHLOW_WIN)
        {
            if(selectType == 0)
            {
                m_cardNumber0 = GetCardNumber0(m_cardNumber1, 1);
            }
            else
            {
                m_cardNumber0 = GetCardNumber0(m_cardNumber1, 0);
            }

            // When card1 sits at an edge there is no card on the needed side. With card1 at 13 and
            // dir 1 the range is empty, Random.Range returns 14 and the clamp gives 13, so the
            // round is turned into a draw.
            if (m_cardNumber0 == m_cardNumber1)
                m_resultType = SlotState.HIGHLOW_DRAW;
        }
        else if (m_resultType == SlotState.HIGHLOW_LOSE)
        {
            if(selectType == 0)
            {
                m_cardNumber0 = GetCardNumber0(m_cardNumber1, 0);
            }
            else
            {
                m_cardNumber0 = GetCardNumber0(m_cardNumber1, 1);
            }

            if (m_cardNumber0 == m_cardNumber1)
                m_resultType = SlotState.HIGHLOW_DRAW;
        }
        else
        {
            m_cardNumber0 = m_cardNumber1;
        }

        m_card0.SetNum(m_cardNumber0);

        m_stateCallback.Invoke(SlotState.HIGHLOW_PLAYING, null);

        m_card0.SetState(Card.CardState.Opening);

		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_DOUBLE_CARD_FLIP, SoundLayer.Game, SoundTag.Slot);

        // The possibly adjusted outcome is passed on, so a forced draw is reported as a draw.
        StartCoroutine(delayCheck(m_resultType));
    }

    /// <summary>
    /// Reports to the result callback after the effects: 0 with 2.0 for a win, 1 with 0 for a loss,
    /// 2 with 0 for a draw. Only a win changes the streak; a loss or draw leaves it as it was.
    /// </summary>
    IEnumerator delayCheck(SlotState type)
    {
        if(type == SlotState.HIGHLOW_WIN)
        {
            m_winCount++;
            // A new best is saved at once, so it persists even if the streak later ends without a
            // payout.
            if(m_winCount > m_winBestCount)
            {
                m_winBestCount = m_winCount;
                PlayerPrefs.SetInt("slot_highlow_best", m_winBestCount);
                LabelBest.text = m_winBestCount.ToString();
            }

            LabelMessage.text = "WIN";
            LabelWin.text = m_winCount.ToString();

			yield return new WaitForSeconds(0.5f);
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_DOUBLE_WIN, SoundLayer.Game, SoundTag.Slot);
			sprite_result.spriteName = "slot_double_win";
            sprite_result.gameObject.SetActive(true);
            sprite_result.transform.localScale = Vector3.zero;
            TweenScale.Begin(sprite_result.gameObject, 0.3f, Vector3.one).method = UITweener.Method.BounceIn;

            yield return new WaitForSeconds(1.0f);
            sprite_result.gameObject.SetActive(false);

            m_resultCallback.Invoke(0, 2.0f);
        }
        else if(type == SlotState.HIGHLOW_LOSE)
        {
            LabelMessage.text = "LOSE";
            LabelWin.text = m_winCount.ToString();

			yield return new WaitForSeconds(0.5f);
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_DOUBLE_LOSE, SoundLayer.Game, SoundTag.Slot);
			sprite_result.spriteName = "slot_double_lose";
            sprite_result.gameObject.SetActive(true);
            sprite_result.transform.localScale = Vector3.zero;
            TweenScale.Begin(sprite_result.gameObject, 0.3f, Vector3.one).method = UITweener.Method.BounceIn;

            yield return new WaitForSeconds(1.0f);
            sprite_result.gameObject.SetActive(false);

            m_resultCallback.Invoke(1, 0);
        }
        else
        {
            LabelMessage.text = "DRAW";

			yield return new WaitForSeconds(0.5f);
			BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_DOUBLE_LOSE, SoundLayer.Game, SoundTag.Slot);

			yield return new WaitForSeconds(0.5f);
            m_resultCallback.Invoke(2, 0);
        }
    }

    /// <summary>
    /// dir 0 returns a number below number and any other dir one above it, within 1 to 13.
    /// Random.Range excludes its upper bound, and when the range is empty the clamp yields number
    /// itself: number 1 with dir 0 gives 1.
    /// </summary>
    private int GetCardNumber0(int number, int dir)
    {
        if(dir == 0)
        {
            return Mathf.Max(1, Random.Range(1, number));
        }

        return Mathf.Min(13, Random.Range(number + 1, 14));
    }

    private int GetCardNumber1(SlotState type)
    {
        // Picks uniformly from the pool, so the weighting comes only from repeated entries. The
        // pool for the rolled outcome must be non-empty, since with zero entries index 0 is out of
        // range.
        int index = Random.Range(0, m_cardCombinations[type].Count);
        return m_cardCombinations[type][index];
    }
}
