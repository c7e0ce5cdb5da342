/*
 * Fills one shop row from a ShopTableData entry and buys it on click. SetData stores the row,
 * turns its product and price types into ShopBuyType, and shows only the matching amount, price
 * and icon widgets; OnClickBuy later reads the same stored row. A purchase checks the cash balance
 * for cash-priced rows, shows loading, raises the billing flag and hands two callbacks to
 * UserData.SendPurchase, each of which clears the flag and hides loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using FyberPlugin;

public class ShopListItem : MonoBehaviour 
{
    private ShopTableData m_tableData;
    private ShopBuyType m_productType;
    private ShopBuyType m_priceType;

    public void SetData(ShopTableData data)
    {
        m_tableData = data;

        // Product widgets exist only for CASH and GOLD and price widgets only for CASH and PAY;
        // any other type leaves both children of that pair hidden and no label set.
        m_productType = (ShopBuyType)data.productType;
        m_priceType = (ShopBuyType)data.priceType;

        setProduct(m_productType);
        setPrice(m_priceType);

        transform.FindChild("sprite_icon").GetComponent<UISprite>().spriteName = data.spriteName.ToString();
        transform.FindChild("sprite_icon").GetComponent<UISprite>().MakePixelPerfect();
    }

    void setProduct(ShopBuyType type)
    {
        transform.FindChild("productCash").gameObject.SetActive(type == ShopBuyType.CASH);
        transform.FindChild("productGold").gameObject.SetActive(type == ShopBuyType.GOLD);

        if(type == ShopBuyType.GOLD)
        {
			// Gold amounts get UtilString.CommaFormat, while cash amounts show as the plain
			// number.
			transform.FindChild("productGold/label").GetComponent<UILabel>().text = UtilString.CommaFormat(m_tableData.productAmount.ToString());
        }
        else if(type == ShopBuyType.CASH)
        {
            transform.FindChild("productCash/label").GetComponent<UILabel>().text = m_tableData.productAmount.ToString();
        }
    }

    void setPrice(ShopBuyType type)
    {
        transform.FindChild("priceCash").gameObject.SetActive(type == ShopBuyType.CASH);
        transform.FindChild("pricePay").gameObject.SetActive(type == ShopBuyType.PAY);

        if(type == ShopBuyType.CASH)
        {
            transform.FindChild("priceCash/label").GetComponent<UILabel>().text = m_tableData.price.ToString();
        }
        else if(type == ShopBuyType.PAY)
        {
            // PAY prices get a dollar sign, so a price of 5 shows as "$5".
            transform.FindChild("pricePay/label").GetComponent<UILabel>().text = string.Format("${0}", m_tableData.price);
        }
    }

    public void OnClickBuy()
    {
        Action successEvent = new Action(() => {
            RootData.instance.m_isBillingProcess = false;

            // 로딩 숨김
            RootData.instance.m_RootView.ShowLoading(false, false);            
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.SetLobbyClassView, null);
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null);

			if (m_productType == ShopBuyType.GOLD) 
            {					
				Dictionary<RewardType, int> rewardList = new Dictionary<RewardType, int>();
				// The reward key is the product type's number cast to RewardType.
				rewardList.Add((RewardType)m_tableData.productType, m_tableData.productAmount);

				RootData.instance.m_RootView.ShowAlertReward(StringTable.ALERT_TITLE_SHOP, StringTable.ALERT_SHOP_PURCHASE_SUCCESS, rewardList);

				// The logged price is truncated to an int.
				SwayEventLogManager.instance.buy_dollar((int)m_tableData.price,m_tableData.productAmount);
            }
            else if(m_productType == ShopBuyType.CASH)
            {
                Dictionary<RewardType, int> rewardList = new Dictionary<RewardType, int>();
                rewardList.Add((RewardType)m_tableData.productType, m_tableData.productAmount);

                RootData.instance.m_RootView.ShowAlertReward(StringTable.ALERT_TITLE_SHOP, StringTable.ALERT_SHOP_PURCHASE_SUCCESS, rewardList);

				// Only cash products count toward the daily mission and refresh the menu info.
				UserData.instance.AddDailyMissionCount((int)DailyMissionType.HORSE_SHOP_TAP_2_TIMES, 1);
                RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateMenuInfo, null);

            }
        });

        Action failEvent = new Action(() => {
            RootData.instance.m_isBillingProcess = false;

            // 로딩 숨김
            RootData.instance.m_RootView.ShowLoading(false, false);
            RootData.instance.m_RootView.ShowAlert(
                StringTable.ALERT_TITLE_SHOP, 
                StringTable.ALERT_SHOP_PURCHASE_FAIL, AlertButtonType.OK, null);
        });

        // Only cash prices are checked against UserData.mCash; a shortage alerts and returns
        // before loading is shown or the billing flag is set.
        if(m_tableData.priceType == (int)ShopBuyType.CASH)
        {
			if (UserData.instance.mCash < m_tableData.price)
			{
				RootData.instance.m_RootView.ShowAlert(StringTable.ALERT_TITLE_SHOP, StringTable.ALERT_NOTENOUGH_CASH, AlertButtonType.OK, null);
				return;
			}
        }

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_2);

        // 로딩 표시
        RootData.instance.m_RootView.ShowLoading(true, false);
        // Stays true until SendPurchase runs one of the two callbacks above.
        RootData.instance.m_isBillingProcess = true;

        UserData.instance.SendPurchase(m_tableData, successEvent, failEvent);
    }
}
