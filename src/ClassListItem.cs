/*
 * Drives one card in a row of five class cards, placing, scaling and tinting it by which card is
 * selected and locking it by the user's progress. SetData must run before CanEnterMoney, because
 * it loads the table row both of them read. SetData applies the current selection through
 * SelectedOn, and a later SelectedOn call re-lays the card when the selection moves. The static
 * tables are shared by every card: the row is the selected index and the column is this card's
 * index.
 */
using UnityEngine;

public class ClassListItem : MonoBehaviour {

    private    ParticleSystem    particleSystem;
    private    UISpriteAnimation m_animation_light;
    private    UISprite        m_sprite_background;
    private    UISprite        m_sprite_cover;
    private    UISprite        m_sprite_money;
    private    UISprite        m_sprite_selected_effect;
    private    UISprite        m_sprite_lock;
    private    UILabel            m_label_limit;

    private    ClassTableData    m_classTabledata;
    private    int                m_index;
    private    float            m_nextLightPlayTime;
    private    bool            m_isSelected;
    private    float            m_playAngle;

    /// <summary>
    /// X target for each card, indexed [selected, card]; with card 2 selected, card 0 goes to -750
    /// and card 2 to 0.
    /// </summary>
    public static float[,] POSITION   = new float[,]{{  -680f, -250f, 100f, 450f, 800f }, 
                                                     {  -750f, -345f, 100f, 450f, 750f },
                                                     {  -750f, -450f,   0f, 450f, 750f },
                                                     {  -750f, -450f,-110f, 340f, 750f },
                                                     {  -750f, -450f,-110f, 240f, 650f }};
    public static float[,] POSITION_Y = new float[5,5];
    /// <summary>
    /// Uniform scale with the same [selected, card] indexing; the diagonal enlarges the selected
    /// card (1.2 for index 2, 1.1 elsewhere) and the rest stay at 0.8.
    /// </summary>
    public static float[,] SCALE      = new float[,]{{  1.1f,  0.8f, 0.8f, 0.8f, 0.8f }, 
                                                     {  0.8f,  1.1f, 0.8f, 0.8f, 0.8f },
                                                     {  0.8f,  0.8f, 1.2f, 0.8f, 0.8f },
                                                     {  0.8f,  0.8f, 0.8f, 1.1f, 0.8f },
                                                     {  0.8f,  0.8f, 0.8f, 0.8f, 1.1f }};

    void Awake()
    {
        m_animation_light        = transform.FindChild("contents/animation_light").GetComponent<UISpriteAnimation>();
        m_sprite_background     = transform.FindChild("contents/background").GetComponent<UISprite>();
        m_sprite_cover             = transform.FindChild("contents/sprite_cover").GetComponent<UISprite>();
        m_sprite_money             = transform.FindChild("contents/sprite_money").GetComponent<UISprite>();
        m_sprite_selected_effect        = transform.FindChild("contents/sprite_selected").GetComponent<UISprite>();
        m_sprite_lock            = transform.FindChild("contents/sprite_lock").GetComponent<UISprite>();
        m_label_limit            = transform.FindChild("contents/label_limit").GetComponent<UILabel>();
        
        m_animation_light.gameObject.SetActive(false);
    }
    /// <summary>
    /// Binds the card to a class index, applies the current selection and sets lock and limit
    /// visuals; the index must be 0–4 because SelectedOn indexes the 5x5 tables with it.
    /// </summary>
    public void SetData(int index)
    {
        m_index = index;
        // The table row is fetched only on the first call and reused afterwards, even if a later
        // call passes another index.
        if(m_classTabledata == null)
        {
            m_classTabledata = MgrTable.GetValue<ClassTableData>("uid", index.ToString());
        }
        
        m_isSelected = RootData.instance.m_currentClassType == index;

        // A limit of 0 hides the label text; any positive limit is shown in short money format.
        m_label_limit.enabled = m_classTabledata.limit > 0;
        m_label_limit.text    = UtilString.MoneySimpleFormat(m_classTabledata.limit);

        // -1 goes in as the previous index, since this is the initial layout rather than a move.
        SelectedOn(RootData.instance.m_currentClassType, -1);

        if(m_isSelected)
        {
            m_sprite_background.color    = new Color(1f, 1f, 1f, 1f);
            m_sprite_lock.gameObject.SetActive(false);
        }
        // Classes up to the user's class index count as unlocked; with classIndex 2, cards 0–2
        // drop the lock and show the derby sprite, while cards 3 and 4 show the lock and the limit
        // label.
        if(UserData.instance.classIndex >= index)
        {
            m_sprite_background.color    = new Color(0.7f, 0.7f, 0.7f, 1f);
            m_sprite_lock.gameObject.SetActive(false);
            m_label_limit.gameObject.SetActive(false);
            transform.FindChild("contents/sprite_derby").gameObject.SetActive(true);
        }
        else
        {
            m_sprite_background.color    = new Color(0.7f, 0.7f, 0.7f, 1f);
            m_sprite_lock.gameObject.SetActive(true);
            m_label_limit.gameObject.SetActive(true);
            transform.FindChild("contents/sprite_derby").gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// The user may enter when money reaches the table limit; with a limit of 0, any non-negative
    /// balance passes.
    /// </summary>
    public bool CanEnterMoney()
    {
        return UserData.instance.mMoney >= m_classTabledata.limit;
    }

    /// <summary>
    /// Starts 0.2-second ease-out tweens toward this card's slot for the given selection; both
    /// indices feed the static tables, so selectedIndex outside 0–4 throws.
    /// </summary>
    public void SelectedOn(int selectedIndex, int prevIndex)
    {
        TweenPosition twPos = TweenPosition.Begin(gameObject, 0.2f, new Vector3(POSITION[selectedIndex, m_index], POSITION_Y[selectedIndex, m_index], 0f));
        twPos.method = UITweener.Method.EaseOut;

        float scale = SCALE[selectedIndex, m_index];
        // Only the selected card gets the white tint, the selection sprite and both particle
        // children; every other card gets grey and has them turned off, so repeated calls leave
        // exactly one card highlighted.
        if(selectedIndex == m_index)
        {
            TweenScale twScale = TweenScale.Begin(transform.FindChild("contents").gameObject, 0.2f, new Vector3(scale, scale, scale));
            twScale.method = UITweener.Method.EaseOut;
            TweenColor.Begin(gameObject, 0.2f, Color.white);
            m_sprite_selected_effect.gameObject.SetActive(true);
            transform.FindChild("contents/particle_0").gameObject.SetActive(true);
            transform.FindChild("contents/particle_1").gameObject.SetActive(true);
        }
        else
        {
            TweenScale twScale = TweenScale.Begin(transform.FindChild("contents").gameObject, 0.2f, new Vector3(scale, scale, scale));
            twScale.method = UITweener.Method.EaseOut;
            TweenColor.Begin(gameObject, 0.2f, Color.grey);
            m_sprite_selected_effect.gameObject.SetActive(false);
            transform.FindChild("contents/particle_0").gameObject.SetActive(false);
            transform.FindChild("contents/particle_1").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// These toggle the label's GameObject, which is separate from the enabled flag SetData sets
    /// from the limit.
    /// </summary>
    public void ActivateLabelLimit()
    {
        m_label_limit.gameObject.SetActive(true);
    }

    public void DeactivateLabelLimit()
    {
        m_label_limit.gameObject.SetActive(false);
    }
}
