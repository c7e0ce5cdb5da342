/*
 * Shows a product offer as a modal popup, with an image, a message, an optional countdown, and a
 * confirm button. SetData takes the first "popup" entry from the message's notify list; without
 * one it saves the session time, detaches and runs the second callback at once. With one, it
 * stores the offer, loads and fits the image, and sets the countdown end that Update redraws each
 * frame. When IAMData reports goods on the "popup" shelf, confirm sends a purchase through
 * UserData that ends in callback_3; otherwise it follows the destination like the plain popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LitJson;

/**
*  IAM>PopUp + Product
*/
public class FrameModalIAMProduct : FrameBase
{
    /// <summary>
    /// Message identifiers. serial keys the saved session, opt-out and countdown times, and is what
    /// gets disabled after a purchase that cannot be repeated.
    /// </summary>
    private string serial, serial_grp;
    private string imageUrl, destination, position, content;
    /// <summary>
    /// liveSeconds is the offer's duration from the JSON, and Update sets it to zero when the
    /// countdown runs out. liveEndTime is the server time, in seconds, at which the offer ends.
    /// </summary>
    private int liveSeconds, liveEndTime;
    private float price;
    private string sku_id;
    /// <summary>
    /// 0 means the action is disabled after one successful purchase.
    /// </summary>
    private int rebuyable;
    /// <summary>
    /// callback_1 follows a reached destination, callback_2 a close, opt-out or unmatched
    /// destination, and callback_3 a successful purchase.
    /// </summary>
    private Action callback_1, callback_2, callback_3;
    /// <summary>
    /// actionData is the whole message; notifyData is its first notify entry whose action is
    /// "popup", or null.
    /// </summary>
    private JsonData actionData, notifyData;
    /// <summary>
    /// Supplies the price and the cash, gold and ticket amounts sent with the purchase and shown in
    /// the reward alert.
    /// </summary>
    private ShopPackageData shopPackageData;

    /// <summary>
    /// Countdown labels for days, hours, minutes and seconds, in that order.
    /// </summary>
    UILabel label_liveSeconds_0;
    UILabel label_liveSeconds_1;
    UILabel label_liveSeconds_2;
    UILabel label_liveSeconds_3;
    UISprite sprite_border;
    UISprite sprite_background;
    UILabel label_todayNot;
    UISprite sprite_todayNot;

	public FrameModalIAMProduct()
	{
	}

	void Awake()
	{
        label_liveSeconds_0 = transform.FindChild("liveSeconds/label_liveSeconds_0").GetComponent<UILabel>();
        label_liveSeconds_1 = transform.FindChild("liveSeconds/label_liveSeconds_1").GetComponent<UILabel>();
        label_liveSeconds_2 = transform.FindChild("liveSeconds/label_liveSeconds_2").GetComponent<UILabel>();
        label_liveSeconds_3 = transform.FindChild("liveSeconds/label_liveSeconds_3").GetComponent<UILabel>();
        sprite_border = transform.FindChild("contents/sprite_border").GetComponent<UISprite>();
        sprite_background = transform.FindChild("contents/sprite_background").GetComponent<UISprite>();
        label_todayNot = transform.FindChild("contents/button_todayNot/label").GetComponent<UILabel>();
        sprite_todayNot = transform.FindChild("contents/button_todayNot/sprite").GetComponent<UISprite>();
	}

    /// <summary>
    /// Redraws the countdown while liveSeconds is positive. With 93784 seconds left: 93784 / 86400
    /// = 1 day, 7384 / 3600 = 2 hours, 184 / 60 = 3 minutes and 4 seconds, with the last three
    /// passed through ZeroNumberFormat.
    /// </summary>
    void Update()
    {
        if (liveSeconds > 0)
        {
            int left = liveEndTime - (int)RootData.instance.ServerTime;
            if (left > 0)
            {
                label_liveSeconds_0.text = (int)left / 86400 + "";
                label_liveSeconds_1.text = UtilString.ZeroNumberFormat((int)(left % 86400) / 3600);
                label_liveSeconds_2.text = UtilString.ZeroNumberFormat((int)(left % 86400 % 3600) / 60);
                label_liveSeconds_3.text = UtilString.ZeroNumberFormat((int)(left % 86400 % 3600 % 60));
            }
            else
            {
                label_liveSeconds_0.text = "0";
                label_liveSeconds_1.text = "00";
                label_liveSeconds_2.text = "00";
                label_liveSeconds_3.text = "00";
                // Setting liveSeconds to zero stops the redraws once the labels read 0 and have
                // turned red; the integer divisions give Color(1, 0, 0).
                liveSeconds = 0;
                label_liveSeconds_0.color = new Color(255/255, 0/255, 0/255);
                label_liveSeconds_1.color = new Color(255/255, 0/255, 0/255);
                label_liveSeconds_2.color = new Color(255/255, 0/255, 0/255);
                label_liveSeconds_3.color = new Color(255/255, 0/255, 0/255);
            }
        }
    }

	public override void OnInit( RootBase root )
	{
		base.OnInit(root);

        m_Name = FRAME_NAME.ModalIAMProduct;
		m_Type = FRAME_TYPE.Modal;
        label_todayNot.text = StringTable.TODAY_NOT_SHOW_POPUP;
        // Widens the opt-out sprite to the label's width plus 50 so a longer translated string
        // fits.
        sprite_todayNot.SetDimensions(label_todayNot.width + 50, sprite_todayNot.height);
	}

	public override void OnEnter()
	{
		base.OnEnter();
        gameObject.SetActive(true);
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
        // The same fixed default layout as the plain popup, used until the image arrives.
        sprite_border.SetDimensions(1518, 824);
        sprite_background.SetDimensions(1468, 774);
        transform.FindChild("contents/button_cancel").transform.localPosition = new Vector3(734, 387, 1);
        transform.FindChild("contents/button_todayNot").transform.localPosition = new Vector3(704, -442, 1);
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

    public override void Escape()
    {
        // The back key goes through the same optional confirmation as the close button.
        OnClickCancel();
    }

    public void SetData(ShopPackageData _shopPackageData, JsonData data, Action _callback_1, Action _callback_2, Action _callback_3)
    {
        base.SetData(data);

        // Convert.ToDateTime throws if either time string cannot be parsed, so both keys must hold
        // valid date strings.
        DateTime startTime = Convert.ToDateTime((string)data["start_time"]);
        DateTime endTime = Convert.ToDateTime((string)data["end_time"]);
        DateTime currentTime = RootData.ParseDateTime(RootData.instance.ServerTime);

        shopPackageData = _shopPackageData;
        actionData = data;


        notifyData = null;
        // Only the first entry with action "popup" is used and the rest are ignored; an empty list
        // leaves notifyData null.
        for (int i = 0; i < data["notify"].Count; i++)
        {
            if (data["notify"][i]["action"].Equals("popup"))
            {
                notifyData = data["notify"][i];
                break;
            }
        }

        // These are read before the branch because the no-popup path below still needs serial to
        // save the session time.
        serial = (string)actionData["msg_serial"];
        serial_grp = (string)actionData["msg_serial_grp"];

        // Without a popup entry, the frame records the session and detaches itself without showing
        // anything, and the next message follows.
        if (notifyData != null)
        {
            callback_1 = _callback_1;
            callback_2 = _callback_2;
            callback_3 = _callback_3;

            // These casts expect live_seconds and rebuyable to hold integers and the other keys to
            // hold strings.
            liveSeconds = (int)actionData["live_seconds"];
            // The price string has a decimal point, whatever the device's culture.
            price = float.Parse((string)actionData["price"], System.Globalization.CultureInfo.InvariantCulture);
            sku_id = (string)actionData["sku_id"];
            rebuyable = (int)actionData["rebuyable"];
            // Image, destination and text come from the popup entry, while position comes from the
            // top-level message.
            imageUrl = (string)notifyData["image_url"];
            destination = (string)notifyData["destination"];
            content = (string)notifyData["content"];
            position = (string)data["position"];

            UILabel labelMessage = transform.FindChild("contents/label_message").GetComponent<UILabel>();

            UITexture uiTexture = transform.FindChild("contents/button_confirm/texture").GetComponent<UITexture>();

            GameObject loading = transform.FindChild("contents/animation_loading").gameObject;

            // Same %[nick] substitution with the player's nickname as the plain popup.
            labelMessage.text = content.Replace("%[nick]", UserData.instance.mNickname);

            uiTexture.mainTexture = null;
            loading.SetActive(true);

            // Fits the layout to the loaded image with the same offsets as the plain popup: the
            // border is 30 pixels larger per side, and the opt-out button sits 30 in and 55 below.
            Action<Texture2D> cbLoaded = (Texture2D texture) =>
                {
                    if (GameDebug.SWAY_LOG)
                    {
                        Debug.Log("#IAMProduct loaded texture: " + texture);
                    }
                    loading.SetActive(false);

                    uiTexture.mainTexture = texture;
                    uiTexture.MakePixelPerfect();

                    labelMessage.transform.localPosition = new Vector3(0, texture.height / 2 + labelMessage.localSize.y / 2, 1);

                    transform.FindChild("contents/button_cancel").transform.localPosition = new Vector3(texture.width / 2, texture.height / 2, 1);

                    transform.FindChild("contents/button_confirm").GetComponent<BoxCollider>().size = new Vector3(texture.width,
                                                                                                                  texture.height,
                                                                                                                  1);
                    sprite_border.SetDimensions(texture.width + 60, texture.height + 60);
                    sprite_background.SetDimensions(texture.width, texture.height);
                    transform.FindChild("contents/button_todayNot").transform.localPosition = new Vector3(texture.width / 2 - 30, texture.height / -2 - 55, 1);
                };
            ServerProcess.instance.LoadTexture(this.imageUrl, serial + "_popup", cbLoaded);

            if (liveSeconds > 0)
            {
                // IAMData supplies the end time for this serial, group and duration. The label
                // colours are reset from the expiry red to orange days and white hours, minutes
                // and seconds.
                liveEndTime = BaseSingleton<IAMData>.Instance.getLiveEndTIme(serial, serial_grp, liveSeconds);
                transform.FindChild("liveSeconds").gameObject.SetActive(true);

                label_liveSeconds_0.color = new Color(233 / 255f, 143 / 255f, 26 / 255f);
                label_liveSeconds_1.color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
                label_liveSeconds_2.color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
                label_liveSeconds_3.color = new Color(255 / 255f, 255 / 255f, 255 / 255f);

            }
            else
            {
                transform.FindChild("liveSeconds").gameObject.SetActive(false);
            }

            SwayEventLogManager.instance.iam_imp(position, "iam_popup", serial, serial_grp);
        }
        else
        {
            BaseSingleton<IAMData>.Instance.saveSessionTime(serial, (int)RootData.instance.ServerTime);
            m_Root.DetachFrame(m_Name);
            // This calls the parameter directly, because the callback fields are assigned only in
            // the popup branch.
            _callback_2();
        }

    }

    /// <summary>
    /// Three cases, checked in order. An expired offer shows an alert whose delegate closes through
    /// onClose. Goods on the "popup" shelf start a purchase. Otherwise the destination is followed.
    /// </summary>
    public void OnClickOk()
    {
        if (isEndLiveSeconds()) {
            RootData.instance.m_RootView.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOT_BUY_PRODUCT_EXPIRE, AlertButtonType.OK,
                                                delegate()
                                                {
                                                    onClose();
                                                },
                                                null);
        }
        else if (BaseSingleton<IAMData>.Instance.hasValueGoodsShelves(actionData, "popup"))
        {
            // On success, the billing flag and spinner are cleared and the user info refreshed.
            // The reward alert lists only non-zero amounts: 100 cash, 0 gold and 5 tickets shows
            // CASH 100 and TICKET 5. For an offer that cannot be repeated, the action for this
            // serial is then disabled before saving, detaching and running callback_3.
            Action cbSuccess = delegate ()
           {
               RootData.instance.m_isBillingProcess = false;
               RootData.instance.m_RootView.ShowLoading(false, false);

               RootData.instance.m_RootView.Notify(NOTIFICATION_TYPE.UpdateUserInfo);

               Dictionary<RewardType, int> reward = new Dictionary<RewardType, int>();
               if (shopPackageData.cashAmount > 0) { reward.Add(RewardType.CASH, shopPackageData.cashAmount); }
               if (shopPackageData.dollorAmount > 0) { reward.Add(RewardType.GOLD, shopPackageData.dollorAmount); }
               if (shopPackageData.couponAmount > 0) { reward.Add(RewardType.TICKET, shopPackageData.couponAmount); }

               RootData.instance.m_RootView.ShowAlertReward(StringTable.ALERT_TITLE_SHOP, StringTable.ALERT_SHOP_PURCHASE_SUCCESS, reward);
               UserData.instance.AddDailyMissionCount((int)DailyMissionType.HORSE_SHOP_TAP_2_TIMES);
               
               if (rebuyable == 0)
               {
                   Sway.disableAction(serial);
               }
               BaseSingleton<IAMData>.Instance.saveSessionTime(serial, (int)RootData.instance.ServerTime);
               m_Root.DetachFrame(m_Name);
               callback_3();
           };

            // On failure, only the flag and spinner are reset and an error alert shown; the frame
            // stays attached, so the player can press confirm again or close.
            Action cbFailed = delegate ()
            {
                RootData.instance.m_isBillingProcess = false;

                RootData.instance.m_RootView.ShowLoading(false, false);
                RootData.instance.m_RootView.ShowAlert(StringTable.ALERT_TITLE_SHOP, StringTable.ALERT_SHOP_PURCHASE_FAIL, AlertButtonType.OK);
            };

            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.Popup);

            // The spinner and billing flag are set before the request so that whichever callback
            // runs can reset them.
            RootData.instance.m_RootView.ShowLoading(true);
			RootData.instance.m_isBillingProcess = true;
			// The frame does not detach here; only cbSuccess detaches it.
			UserData.instance.SendPurchasePackage(serial, serial_grp, shopPackageData.price, 
            shopPackageData.cashAmount, shopPackageData.dollorAmount, shopPackageData.couponAmount, sku_id, cbSuccess, cbFailed, 1);
			
			// The action is logged when the purchase is sent, before its result is known.
			SwayEventLogManager.instance.iam_act(serial, serial_grp);

        }
        else
        {
            // Same handling as the plain popup. A URL containing one of these schemes is opened,
            // otherwise a view keyword is tried, and only a reached destination is logged.
            if (destination.Contains("http://") || destination.Contains("https://") ||
                destination.Contains("market://") || destination.Contains("items-apps://"))
            {
                Application.OpenURL(destination);

                callback_1();

                SwayEventLogManager.instance.iam_act(serial, serial_grp);

            }
            else
            {
                ENTER_VIEW_TYPE type = DESTINATION_KEYWORD.getEnterViewType(destination);
                if (type != ENTER_VIEW_TYPE.None)
                {
                    RootData.instance.m_RootView.EnterView(type);

                    callback_1();

                    SwayEventLogManager.instance.iam_act(serial, serial_grp);
                }
                else
                {
                    callback_2();
                }
            }


            // Saving, sound and detach follow every destination outcome in this branch, but not
            // the purchase or expiry branches.
            BaseSingleton<IAMData>.Instance.saveSessionTime(serial, (int)RootData.instance.ServerTime);

            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
            m_Root.DetachFrame(m_Name);
        }
    }

    /// <summary>
    /// If the offer has goods on the "popup" shelf but not on the "shop" shelf, an OK/Cancel alert
    /// appears first and its supplied delegate closes through onClose; otherwise the frame closes
    /// at once.
    /// </summary>
    public void OnClickCancel()
    {
        if (BaseSingleton<IAMData>.Instance.hasValueGoodsShelves(actionData, "popup") && 
            !BaseSingleton<IAMData>.Instance.hasValueGoodsShelves(actionData, "shop"))
        {
            RootData.instance.m_RootView.ShowAlert(StringTable.ALERT_TITLE_NOTICE, StringTable.ALERT_NOT_BUY_PRODUCT_CLOSE, AlertButtonType.OK_CANCEL,
                                                delegate()
                                                {
                                                    onClose();
                                                },
                                                null);    
        }
        else
        {
            onClose();
        }

    }

    /// <summary>
    /// Close path shared by cancel, Escape and the expiry alert: saves the session time, detaches,
    /// then runs callback_2.
    /// </summary>
    private void onClose()
    {
        BaseSingleton<IAMData>.Instance.saveSessionTime(serial, (int)RootData.instance.ServerTime);

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
        m_Root.DetachFrame(m_Name);

        callback_2();
    }

    public void OnClickNotToday()
    {
        // Stores the opt-out time under the serial in place of the session time.
        BaseSingleton<IAMData>.Instance.saveTodayNotShowTIme(serial, (int)RootData.instance.ServerTime);

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
        m_Root.DetachFrame(m_Name);

        callback_2();
    }

    void onAnimationEvent(int type)
    {
        if (type == 1)
        {
            transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
        }
    }

    /// <summary>
    /// Reports whether the offer has run out. A liveSeconds of 0, which Update leaves after expiry,
    /// is still checked, so an offer that expired while open is refused: liveEndTime 1000 at server
    /// time 1000 gives left 0 and true. Only a negative liveSeconds skips the check.
    /// </summary>
    private bool isEndLiveSeconds()
    {
        if (liveSeconds >= 0)
        {
            int left = liveEndTime - (int)RootData.instance.ServerTime;
            if (left <= 0)
                return true;
        }
        return false;
    }

}
