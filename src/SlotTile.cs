/*
 * Represents one reel cell: a symbol sprite plus a win animation found among its children at
 * Awake. SlotMachine.Awake sets Height, SlotMachine and SlotLine. Sprite names are built from the
 * current class type and a symbol index, with a "blur_" variant from SetTileType. Positions are
 * whole multiples of Height, reached directly or through HOTween tweens.
 */
using UnityEngine;
using Holoville.HOTween;

public class SlotTile : MonoBehaviour
{
    private UISprite sprite_symbol;

    private UISpriteAnimation animation_correct;

    /// <summary>
    /// Remembered so the settling tween in TweenMoveTo can switch back to the unblurred sprite.
    /// </summary>
    private int m_tileType = 0;

    public int idx = 0;

    public SlotMachine SlotMachine;

    public SlotLine SlotLine;

    public float Height;

    private Vector3 m_symbolPosition = new Vector3();

    /// <summary>
    /// The previous ShowCorrect state, used to decide whether to dim.
    /// </summary>
    private bool m_isCorrect;

    private void Awake()
    {
        // Requires children named "sprite" and "animation_correct"; otherwise these calls throw.
        sprite_symbol = transform.FindChild("sprite").GetComponent<UISprite>();
        animation_correct = transform.FindChild("animation_correct").GetComponent<UISpriteAnimation>();
        animation_correct.gameObject.SetActive(false);
    }

    public void SetTileType(int type)
    {

        m_tileType = type;
        m_isCorrect = false;
        // Shows the blurred variant and clears the win state and offset.
        sprite_symbol.spriteName = "blur_slot_symbol_" + RootData.instance.m_currentClassType + "_" + type;
        animation_correct.gameObject.SetActive(false);
        SetSymbolPosY(0f);

        sprite_symbol.alpha = 1f;
    }

    public void ShowCorrect(bool isCorrect)
    {
        if (isCorrect)
        {
            animation_correct.gameObject.SetActive(isCorrect);
            animation_correct.Reset();
            sprite_symbol.alpha = 1f;
        }

        // Dims to alpha 0.4 over 0.2 s only when both this call and the previous one were not a
        // win. A tile leaving the win state keeps its look until the next non-win call.
        if (!m_isCorrect && !isCorrect)
        {
            TweenAlpha.Begin(sprite_symbol.gameObject, 0.2f, 0.4f);
        }

        m_isCorrect = isCorrect;
    }

    public void SetTileSprite(int type)
    {
        sprite_symbol.spriteName = "slot_symbol_" + RootData.instance.m_currentClassType + "_" + type;
        sprite_symbol.alpha = 1f;
        animation_correct.gameObject.SetActive(false);
    }

    public void SetSymbolPosY(float posY)
    {
        m_symbolPosition.y = posY;
        sprite_symbol.transform.localPosition = m_symbolPosition;
    }

    public void MoveTo(int seq)
    {
        // With seq 3 and Height 143, y becomes 429.
        transform.localPosition = Vector3.up * (seq * Height);
    }

    public void TweenMoveTo(int seq, bool isLinear)
    {
        if (isLinear)
        {
            // 0.06 s linear, matching the roll interval in SlotMachine.
            TweenMove(transform, transform.localPosition, Vector3.up * (seq * Height));
        }
        else
        {
            // Overshoots 0.4 cell below the target, then settles. For seq 2, it moves to 228.8,
            // then 286, taking 0.16 s for each leg.
            TweenMove2Back(transform, transform.localPosition, Vector3.up * ((seq - 0.4f) * Height), Vector3.up * (seq * Height));
            SetTileSprite(m_tileType);
        }
    }

    private void TweenMove(Transform tr, Vector3 pos1, Vector3 pos2)
    {
        tr.localPosition = pos1;

        TweenParms parms = new TweenParms();
        parms.Prop("localPosition", pos2);
        parms.Ease(EaseType.Linear);

        HOTween.To(tr, 0.06f, parms);
    }

    private void TweenMove2Back(Transform tr, Vector3 pos1, Vector3 pos2, Vector3 pos3)
    {
        tr.localPosition = pos1;

        SequenceParms seqParms = new SequenceParms();
        Sequence seq = new Sequence(seqParms);

        TweenParms pm1 = new TweenParms();
        pm1.Prop("localPosition", pos2);
        pm1.Ease(EaseType.EaseOutCirc);
        seq.Append(HOTween.To(tr, 0.16f, pm1));

        TweenParms pm2 = new TweenParms();
        pm2.Prop("localPosition", pos3);
        pm2.Ease(EaseType.Linear);
        seq.Append(HOTween.To(tr, 0.16f, pm2));

        seq.Play();
    }
}
