/*
 * Fills one row of a race detail table with a horse's labels, bars and icons from common race
 * info. SetData takes the entry and its zero-based position; the position chooses the number
 * sprite. Whether the condition icon is special depends on the global current race data.
 */
using UnityEngine;

public class RaceDetailListItem : MonoBehaviour {

    UILabel        labelSex;
    UILabel        labelStyle;
    UILabel        labelQuinellaRating;
    UILabel        labelJockeyAbility;
    UILabel        labelFrontAbility;
    UILabel        labelCloserAbility;
    UILabel        labelSf1;
    UILabel        labelG3f;
    UISprite    spriteNumber;
    UISprite    spriteCondition;
    UISprite    spriteJockeyAbility;
    UISprite    spriteFrontAbility;
    UISprite    spriteCloserAbility;
    UISprite[]    listRecents;

    private RaceInfoCommonData m_data;
    private int m_index;

    void Awake()
    {
        labelSex                = transform.FindChild("label_sex").GetComponent<UILabel>();
        labelStyle              = transform.FindChild("label_style").GetComponent<UILabel>();
        labelQuinellaRating     = transform.FindChild("label_quinellaRating").GetComponent<UILabel>();
        labelJockeyAbility      = transform.FindChild("label_jockeyAbility").GetComponent<UILabel>();
        labelFrontAbility       = transform.FindChild("label_frontAbility").GetComponent<UILabel>();
        labelCloserAbility      = transform.FindChild("label_closerAbility").GetComponent<UILabel>();
        labelSf1              = transform.FindChild("label_sf1").GetComponent<UILabel>();
        labelG3f              = transform.FindChild("label_g3f").GetComponent<UILabel>();
        spriteNumber            = transform.FindChild("sprite_number").GetComponent<UISprite>();
        spriteCondition         = transform.FindChild("sprite_condition").GetComponent<UISprite>();
        spriteJockeyAbility     = transform.FindChild("sprite_jockeyAbility").GetComponent<UISprite>();
        spriteFrontAbility      = transform.FindChild("sprite_frontAbility").GetComponent<UISprite>();
        spriteCloserAbility     = transform.FindChild("sprite_closerAbility").GetComponent<UISprite>();
        listRecents = new UISprite[3];
        listRecents[0]          = transform.FindChild("sprite_recent_0").GetComponent<UISprite>();
        listRecents[1]          = transform.FindChild("sprite_recent_1").GetComponent<UISprite>();
        listRecents[2]          = transform.FindChild("sprite_recent_2").GetComponent<UISprite>();
    }
    /// <summary>
    /// Non-positive quinella and jockey values show "-"; a quinella of 35 reads "35%".
    /// </summary>
    public void SetData(RaceInfoCommonData data, int index)
    {
        m_data      = data;
        m_index     = index;
        
        labelSex.text               = data.sx;
        labelStyle.text             = data.h_k;
        labelQuinellaRating.text    = data.rq > 0 ? data.rq + "%" : "-";
        labelJockeyAbility.text     = data.r_j > 0 ? data.r_j.ToString() : "-";
        labelFrontAbility.text      = data.s_c.ToString();
        labelCloserAbility.text     = data.s_g.ToString();
        // Times are fixed to one decimal, so 11.24 shows "11.2".
        labelSf1.text               = string.Format("{0:F1}", data.s1f);
        labelG3f.text               = string.Format("{0:F1}", data.g3f);
        
        // The list position becomes the 1-based number suffix, so index 0 uses the sprite ending
        // "-1".
        spriteNumber.spriteName     = "[DV]monitor-sign_05-horse_no(rank)-" + (index+1);
        
        // In a hint race the winner (result.ranks[0]) shows condition icon 0 in place of its own
        // c_d value.
        if(RootData.instance.m_CurrentRaceData.isHint && RootData.instance.m_CurrentRaceData.result.ranks[0] == data.hno)
        {
            spriteCondition.spriteName  = "[DV]1_derby(single)-list_1condition_icon_0";
        }
        else
        {
            spriteCondition.spriteName  = "[DV]1_derby(single)-list_1condition_icon_" + data.c_d;
        }

        // Ability values are on a 0–100 scale turned into a fill fraction; 75 fills the bar to
        // 0.75.
        spriteJockeyAbility.fillAmount  = data.r_j/100f;
        spriteFrontAbility.fillAmount   = data.s_c/100f;
        spriteCloserAbility.fillAmount  = data.s_g/100f;

        // There are three recent-result slots; a shorter list leaves the remaining slots as they
        // were, and more than three entries would index past the array.
        for(int i = 0;i < data.r3r.Count;i++)
        {
            listRecents[i].spriteName  = "rank_icon_" + data.r3r[i];
        }
    }
}
