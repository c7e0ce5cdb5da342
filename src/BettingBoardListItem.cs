/*
 * Fills one row of a recycled betting-board list from a BettingData item. The row shows its
 * position, the capped odds, the bet amount, and a bet-type sprite with one to three horse-number
 * sprites. SetData stores the item through the base class and then calls Refresh, which reads
 * m_data and m_dataIndex back from that base class.
 */
using UnityEngine;

public class BettingBoardListItem : RecycleListItem {

    public override void SetData(object data, int dataIndex)
    {
        base.SetData(data, dataIndex);
        // Refresh reads the item and index that base.SetData has just stored, so it must come
        // after that call.
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();

        BettingData data = (BettingData)m_data;
        // Rows are numbered from 1, so data index 0 shows "1".
        transform.FindChild("label_number").GetComponent<UILabel>().text = (m_dataIndex + 1).ToString();

        // betRate arrives as a string, and the shown odds are capped, so a rate of 1234.5 is
        // displayed as "x999.9".
        double rate = double.Parse(data.betRate);
        if (rate > 999.9)
        {
            rate = 999.9;
        }
        // The "#.#" format keeps at most one decimal and drops a leading zero, so 2.46 shows
        // "x2.5" and 0.5 shows "x.5".
        transform.FindChild("label_odds").GetComponent<UILabel>().text = "x" + rate.ToString("#.#");
        transform.FindChild("label_bet").GetComponent<UILabel>().text = UtilString.MoneySimpleFormat(data.money);

        // Types 1, 2 and 3 show one, two and three horse sprites, filled in order from number[0],
        // and the unused horse sprites are hidden. Any other type leaves the type and horse
        // sprites as they were for the item this recycled row showed before.
        if (data.type == 1)
        {
            transform.FindChild("sprite_type").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_08-bettingboard_3single";
            transform.FindChild("sprite_horse_0").gameObject.SetActive(true);
            transform.FindChild("sprite_horse_1").gameObject.SetActive(false);
            transform.FindChild("sprite_horse_2").gameObject.SetActive(false);
            transform.FindChild("sprite_horse_0").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + data.number[0][0];
        }
        else if (data.type == 2)
        {
            transform.FindChild("sprite_type").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_08-bettingboard_4double";
            transform.FindChild("sprite_horse_0").GetComponent<UISprite>().gameObject.SetActive(true);
            transform.FindChild("sprite_horse_1").GetComponent<UISprite>().gameObject.SetActive(true);
            transform.FindChild("sprite_horse_2").GetComponent<UISprite>().gameObject.SetActive(false);
            transform.FindChild("sprite_horse_0").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + data.number[0][0];
            transform.FindChild("sprite_horse_1").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + data.number[0][1];
        }
        else if (data.type == 3)
        {
            transform.FindChild("sprite_type").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_08-bettingboard_4trio";
            transform.FindChild("sprite_horse_0").GetComponent<UISprite>().gameObject.SetActive(true);
            transform.FindChild("sprite_horse_1").GetComponent<UISprite>().gameObject.SetActive(true);
            transform.FindChild("sprite_horse_2").GetComponent<UISprite>().gameObject.SetActive(true);
            transform.FindChild("sprite_horse_0").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + data.number[0][0];
            transform.FindChild("sprite_horse_1").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + data.number[0][1];
            transform.FindChild("sprite_horse_2").GetComponent<UISprite>().spriteName = "[DV]monitor-sign_05-horse_no(rank)-" + data.number[0][2];
        }
    }
}
