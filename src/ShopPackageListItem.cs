/*
 * Shows one package offer described by JSON action data and buys it. Awake caches the child
 * widgets; the caller then sets AvailableActionData and ShopPackageData before calling SetData,
 * which parses the offer fields, starts the image download and sets up the expiry countdown, rebuy
 * counter and info button. Update ticks the countdown against RootData.ServerTime and disables the
 * button once it reaches zero. OnClickBuy refuses ended offers, otherwise sends the purchase with
 * the package amounts, and on success shows the rewards and, for offers that cannot be bought
 * again, disables the item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class ShopPackageListItem : MonoBehaviour 
{
    /// <summary>
    /// Label colors for the buy button when enabled and when disabled.
    /// </summary>
    private static Color NORMAL_BUTTON_COLOR = new Color(0.19f, 0.39f, 0.58f);
    private static Color DISABLE_BUTTON_COLOR = new Color(0.15f, 0.15f, 0.15f);

    private UITexture texture_product;

    private UILabel label_price;
    private UILabel label_liveSeconds_0;
    private UILabel label_liveSeconds_1;
    private UILabel label_liveSeconds_2;
    private UILabel label_liveSeconds_3;
    private UILabel label_description;
    private GameObject sprite_loading;

    private UIButton button_buy;
	private ShopPackageData m_shopPackageData;
    /// <summary>
    /// Supplies the cash, dollor and coupon amounts that OnClickBuy sends and shows as rewards, so
    /// it must be set before a purchase.
    /// </summary>
    public ShopPackageData ShopPackageData
    {
        get
        {
            return m_shopPackageData;
        }
        set
        {
            m_shopPackageData = value;
        }
    }

	private JsonData m_availableActionData;
    /// <summary>
    /// Must be set before SetData, which reads every offer field from it by key.
    /// </summary>
    public JsonData AvailableActionData 
    {
        get
        {
            return m_availableActionData;
        }
        set
        {
            m_availableActionData = value;
        }
    }

    private string serial;
    private string serial_grp;
    private string productUrl;
    private int liveSeconds;
    private float price;
    private string sku_id;
    private int rebuyable;

    /// <summary>
    /// Absolute server time in seconds when the offer ends; SetData sets it only when liveSeconds
    /// is positive.
    /// </summary>
    private int liveEndTime;

    // Use this for initialization
    void Awake () 
	{
        texture_product = transform.FindChild("texture_product").GetComponent<UITexture>();
        label_price = transform.FindChild("button_buy/label").GetComponent<UILabel>();
        label_liveSeconds_0 = transform.FindChild("liveSeconds/label_liveSeconds_0").GetComponent<UILabel>();
        label_liveSeconds_1 = transform.FindChild("liveSeconds/label_liveSeconds_1").GetComponent<UILabel>();
        label_liveSeconds_2 = transform.FindChild("liveSeconds/label_liveSeconds_2").GetComponent<UILabel>();
        label_liveSeconds_3 = transform.FindChild("liveSeconds/label_liveSeconds_3").GetComponent<UILabel>();
        label_description = transform.FindChild("label_description").GetComponent<UILabel>();

        sprite_loading = transform.FindChild("sprite_loading").gameObject;

        button_buy = transform.FindChild("button_buy").GetComponent<UIButton>();
	}

    void Update()
    {
        // liveSeconds is set to 0 on expiry below, so the expiry branch runs once and the
        // countdown then stops.
        if(liveSeconds > 0)
        {
            int seconds = liveEndTime - (int)RootData.instance.ServerTime;

            if(seconds > 0)
            {
                // Splits the remaining seconds into days, hours, minutes and seconds: 90061 gives
                // 90061 / 86400 = 1 day, remainder 3661 gives 1 hour, remainder 61 gives 1 minute
                // and 1 second.
                label_liveSeconds_0.text = (seconds / (24 * 3600)).ToString();
                label_liveSeconds_1.text = UtilString.ZeroNumberFormat((seconds % (24 * 3600)) / 3600);
                label_liveSeconds_2.text = UtilString.ZeroNumberFormat(((seconds % (24 * 3600)) % 3600) / 60);
                label_liveSeconds_3.text = UtilString.ZeroNumberFormat(((seconds % (24 * 3600)) % 3600) % 60);
            }
            else
            {
                label_liveSeconds_0.text = "0";
                label_liveSeconds_1.text = "00";
                label_liveSeconds_2.text = "00";
                label_liveSeconds_3.text = "00";

                liveSeconds = 0;

                label_liveSeconds_0.color = new Color(1.0f, 0, 0);
                label_liveSeconds_1.color = new Color(1.0f, 0, 0);
                label_liveSeconds_2.color = new Color(1.0f, 0, 0);
                label_liveSeconds_3.color = new Color(1.0f, 0, 0);

                setButtonEnabled(false);
            }
        }
    }

    public void SetData()
	{
        serial = (string) m_availableActionData["msg_serial"];
        serial_grp = (string) m_availableActionData["msg_serial_grp"];
        productUrl = (string) m_availableActionData["image_url1"];
        liveSeconds = (int) m_availableActionData["live_seconds"];
        // Invariant culture makes a price string like "4.99" parse with a dot on any device
        // locale.
        price = float.Parse((string)m_availableActionData["price"], System.Globalization.CultureInfo.InvariantCulture);
        sku_id = (string) m_availableActionData["sku_id"];
        rebuyable = (int) m_availableActionData["rebuyable"];

        label_price.text = "$ " + price;
        label_description.text = (string)m_availableActionData["name"];



        // The spinner stays until the texture callback in loadProductTexture hides it.
        sprite_loading.SetActive(true);
        loadProductTexture();

        // 유효기간이 -1 이라면 무한임. 0 이라면 0초까지임

        if(liveSeconds > 0)
        {
            // IAMData computes the end time from the serial, group and duration.
            liveEndTime = BaseSingleton<IAMData>.Instance.getLiveEndTIme(serial, serial_grp, liveSeconds);
            
            transform.FindChild("liveSeconds").gameObject.SetActive(true);
            label_liveSeconds_0.color = new Color(0.91f, 0.56f, 0.1f);
            label_liveSeconds_1.color = new Color(1.0f, 1.0f, 1.0f);
            label_liveSeconds_2.color = new Color(1.0f, 1.0f, 1.0f);
            label_liveSeconds_3.color = new Color(1.0f, 1.0f, 1.0f);
        }
        else
        {
            transform.FindChild("liveSeconds").gameObject.SetActive(false); // 유효기간이 없다면, 유효기간 표시 비활성화
        }

        // Re-enabled on every SetData, so an item reused for a new offer starts buyable before the
        // rebuy counter is applied.
        setButtonEnabled(true);
        setRebuyableState();

        // 상품 설명
        transform.FindChild("info").gameObject.SetActive(false);
        // The info panel starts closed; the info button appears only when the "shop" shelf data
        // has a non-empty "info" text, which also fills the panel.
        JsonData addition = BaseSingleton<IAMData>.Instance.GetGoodsShelvesData(m_availableActionData, "shop");

        bool hasInfo = (addition != null) && ! string.IsNullOrEmpty((string)addition["info"]);
        if(hasInfo)
        {
            transform.FindChild("info/label").GetComponent<UILabel>().text = (string) addition["info"];
            transform.FindChild("button_info").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("button_info").gameObject.SetActive(false);
        }
	}

    void setRebuyableState()
    {
        // Negative means the single purchase is used up (the success handler sets -1) and shows "0
        // / 1"; zero shows "1 / 1"; a positive value hides the counter.
        if (rebuyable < 0)
        {
            transform.FindChild("rebuyable/label").GetComponent<UILabel>().text = "0 / 1";
            transform.FindChild("rebuyable").gameObject.SetActive(true);            
        }
        else if(rebuyable == 0)
        {
            transform.FindChild("rebuyable/label").GetComponent<UILabel>().text = "1 / 1";
            transform.FindChild("rebuyable").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("rebuyable").gameObject.SetActive(false);
        }
    }

    void setButtonEnabled(bool flag)
    {
        // Disabling clears UIButton.enabled, forces the Disabled visual state and recolors the
        // label to match.
        button_buy.enabled = flag;
        if (flag)
        {                        
            button_buy.state = UIButtonColor.State.Normal;
            button_buy.transform.FindChild("label").GetComponent<UILabel>().color = NORMAL_BUTTON_COLOR;

        }
        else
        {
            button_buy.state = UIButtonColor.State.Disabled;
            button_buy.transform.FindChild("label").GetComponent<UILabel>().color = DISABLE_BUTTON_COLOR;
        }
    }

    public void OnClickBuy()
    {
        // An ended offer only alerts; no loading, flag or request follows.
        if (isEndLiveSeconds())
        {
            RootData.instance.m_RootView.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOT_BUY_PRODUCT_EXPIRE, AlertButtonType.OK, null);
            return;
        }

        Action successEvent = new Action(() => {
            RootData.instance.m_isBillingProcess = false;

            // 로딩 숨김
            RootData.instance.m_RootView.ShowLoading(false, false);
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.SetLobbyClassView, null);
            RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo, null);

            Dictionary<RewardType, int> rewardList = new Dictionary<RewardType, int>();

            // Only positive amounts become rewards: cash as CASH, dollor as GOLD, coupon as
            // TICKET.
            if (ShopPackageData.cashAmount > 0)
            {
                rewardList.Add(RewardType.CASH, ShopPackageData.cashAmount);
            }

            if (ShopPackageData.dollorAmount > 0)
            {
                rewardList.Add(RewardType.GOLD, ShopPackageData.dollorAmount);
            }

            if (ShopPackageData.couponAmount > 0)
            {
                rewardList.Add(RewardType.TICKET, ShopPackageData.couponAmount);
            }

            RootData.instance.m_RootView.ShowAlertReward(StringTable.ALERT_TITLE_SHOP, StringTable.ALERT_SHOP_PURCHASE_SUCCESS, rewardList);

            // With rebuyable 0 or less one purchase ends the offer: the button is disabled, -1
            // makes the counter read "0 / 1", Sway.disableAction gets this serial and
            // IAMData.checkIAM runs; a positive value leaves the item buyable.
            if(rebuyable <= 0)
            {
                setButtonEnabled(false);
                rebuyable = -1;
                Sway.disableAction(serial);
                BaseSingleton<IAMData>.Instance.checkIAM();
            }
            setRebuyableState();

			UserData.instance.AddDailyMissionCount((int)DailyMissionType.HORSE_SHOP_TAP_2_TIMES, 1);
        });

        Action failEvent = new Action(() => {
            RootData.instance.m_isBillingProcess = false;

            // 로딩 숨김
            RootData.instance.m_RootView.ShowLoading(false, false);
            RootData.instance.m_RootView.ShowAlert(
                StringTable.ALERT_TITLE_SHOP,
                StringTable.ALERT_SHOP_PURCHASE_FAIL, AlertButtonType.OK, null);
        });

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_2);

        // 로딩 표시
        RootData.instance.m_RootView.ShowLoading(true, false);
        // Set before the request; both callbacks clear it.
        RootData.instance.m_isBillingProcess = true;

        // Serial, group, price and SKU come from the parsed action data, the three amounts from
        // ShopPackageData.
        UserData.instance.SendPurchasePackage(serial, serial_grp, price, 
            m_shopPackageData.cashAmount, 
            m_shopPackageData.dollorAmount, 
            m_shopPackageData.couponAmount, sku_id, successEvent, failEvent, 0);
    }

    public void onClickInfo()
    {
        transform.FindChild("info").gameObject.SetActive(true);
    }

    public void onClickCloseInfo()
    {
        transform.FindChild("info").gameObject.SetActive(false);
    }

    private void loadProductTexture()
    {
        Action<Texture2D> onTextureLoaded = new Action<Texture2D>((Texture2D texture) =>
        {
            if(GameDebug.SWAY_LOG)
            {
                Debug.Log("#IAMShop loaded texture: " + texture);
            }

            sprite_loading.SetActive(false);
            texture_product.mainTexture = texture;
            texture_product.MakePixelPerfect();
        });

        // The texture is requested under the key serial + "_product"; the callback hides the
        // spinner and sizes the texture pixel-perfect.
        ServerProcess.instance.LoadTexture(productUrl, serial + "_product", onTextureLoaded);
    }

    private bool isEndLiveSeconds()
    {
        // A negative liveSeconds never ends. For 0, SetData leaves liveEndTime unset, so it keeps
        // its earlier value, 0 on a fresh item, and with a positive server time the offer counts
        // as ended at once.
        if(liveSeconds >= 0)
        {
            int seconds = liveEndTime - (int)RootData.instance.ServerTime;
            if (seconds <= 0)
            {
                return true;
            }
        }        

        return false;
    }
}
