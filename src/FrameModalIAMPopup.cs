/*
 * Shows an image popup described by a JSON message as a modal frame, and hands the player's choice
 * to one of two callbacks from the caller. SetData stores the message fields and fills the text.
 * It then shows a loading animation and asks for the image. When a non-null texture arrives, the
 * border, background, close button, confirm hit area and opt-out button are resized to fit it.
 * OnEnter resets those same elements to a fixed default layout. SetData has to run before any
 * button is pressed, since the click handlers read the fields and callbacks it stores.
 */
using UnityEngine;
using System;

using LitJson;


public class FrameModalIAMPopup : FrameBase
{
    /// <summary>
    /// serial and serial_grp identify the message in the impression and action logs, and serial
    /// also keys the saved session and opt-out times.
    /// </summary>
    private string serial, serial_grp;
    /// <summary>
    /// position only goes to the impression log, while destination decides what the confirm button
    /// does.
    /// </summary>
    private string imageUrl, position, destination, content;

	/// <summary>
	/// callback_1 runs after confirm reaches a destination, and callback_2 runs on cancel, opt-out,
	/// or a destination that matches nothing.
	/// </summary>
	Action callback_1,callback_2;

    UISprite sprite_border;
    UISprite sprite_background;
    UILabel label_todayNot;
    UISprite sprite_todayNot;

	public FrameModalIAMPopup()
	{
	}

	/// <summary>
	/// Caches the elements that OnInit, OnEnter and the texture callback resize, so these child
	/// paths must exist in the prefab.
	/// </summary>
	void Awake()
	{
        sprite_border = transform.FindChild("contents/sprite_border").GetComponent<UISprite>();
        sprite_background = transform.FindChild("contents/sprite_background").GetComponent<UISprite>();
        label_todayNot = transform.FindChild("contents/button_todayNot/label").GetComponent<UILabel>();
        sprite_todayNot = transform.FindChild("contents/button_todayNot/sprite").GetComponent<UISprite>();
	}

	public override void OnInit( RootBase root )
	{
		base.OnInit(root);

		m_Name = FRAME_NAME.ModalIAMPopup;
		m_Type = FRAME_TYPE.Modal;
        label_todayNot.text = StringTable.TODAY_NOT_SHOW_POPUP;
        // Widens the opt-out sprite to the translated label's width plus 50, so a longer string
        // still sits on its background.
        sprite_todayNot.SetDimensions(label_todayNot.width + 50, sprite_todayNot.height);
	}

	public override void OnEnter()
	{
		base.OnEnter();
        gameObject.SetActive(true);
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup);
        // Default layout until an image loads: the background is 1468x774 inside a border 25
        // pixels larger on each side, and the close button sits at its top-right corner (734 =
        // 1468/2, 387 = 774/2).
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
        // The back key behaves exactly like the close button, including running callback_2.
        OnClickCancel();
    }

    public void SetData(JsonData data, Action _callback_1, Action _callback_2)
    {
        callback_1 = _callback_1;
        callback_2 = _callback_2;

        // Each cast expects its key to hold a string value.
        serial = (string)data["msg_serial"];
        serial_grp = (string)data["msg_serial_grp"];
        imageUrl = (string)data["image_url"];
        destination = (string)data["destination"];
        content = (string)data["content"];
        position = (string)data["position"];

        UILabel labelMessage = transform.FindChild("contents/label_message").GetComponent<UILabel>();
        // Every %[nick] in the text becomes the player's nickname, so "Hi %[nick]" shows "Hi "
        // followed by the nickname.
        labelMessage.text = content.Replace("%[nick]", UserData.instance.mNickname);

        UITexture uiTexture = transform.FindChild("contents/button_confirm/texture").GetComponent<UITexture>();
        // Clears any image left from a previous message and shows the spinner until the new one
        // arrives.
        uiTexture.mainTexture = null;
        GameObject loading = transform.FindChild("contents/animation_loading").gameObject;
        loading.SetActive(true);

        Action<Texture2D> cbLoaded = (Texture2D texture) =>
        {
            if (GameDebug.SWAY_LOG)
            {
                Debug.Log("#IAMPopup loaded texture: " + texture);
            }
            // On a null texture the spinner stays on and the default layout from OnEnter remains.
            if (texture != null)
            {
                loading.SetActive(false);

                uiTexture.mainTexture = texture;
                uiTexture.MakePixelPerfect();
                
                // Places the message just above the image: for a 600-pixel-high image and a
                // 40-pixel label, y = 300 + 20 = 320.
                labelMessage.transform.localPosition = new Vector3(0 ,texture.height / 2 + labelMessage.localSize.y / 2, 1);

                // Puts the close button on the image's top-right corner, the same rule that gives
                // 734/387 for the default size.
                transform.FindChild("contents/button_cancel").transform.localPosition = new Vector3(texture.width / 2, texture.height / 2, 1);

                transform.FindChild("contents/button_confirm").GetComponent<BoxCollider>().size = new Vector3(texture.width,
                                                                                                              texture.height,
                                                                                                              1);
                // The border is 30 pixels larger than the image on every side, and the opt-out
                // button sits 30 in from the right edge and 55 below the bottom edge.
                sprite_border.SetDimensions(texture.width + 60, texture.height + 60);
                sprite_background.SetDimensions(texture.width, texture.height);
                transform.FindChild("contents/button_todayNot").transform.localPosition = new Vector3(texture.width / 2 - 30, texture.height / -2 -55, 1);
            }
        };
        // The layout above is applied only when the loader calls cbLoaded, not when this line
        // returns.
        ServerProcess.instance.LoadTexture(imageUrl, serial, cbLoaded);

        // An impression is logged every time data is set, before the player acts.
        SwayEventLogManager.instance.iam_imp(position, "iam_popup", serial, serial_grp);
    }

    public void OnClickOk()
    {
        // These are substring checks, so a destination containing any of these schemes anywhere is
        // opened outside the game.
        if (destination.Contains("http://") || destination.Contains("https://") ||
            destination.Contains("market://") || destination.Contains("items-apps://"))
        {
            Application.OpenURL(destination);
            // The action log is written only when a destination was actually reached.
            callback_1();
            SwayEventLogManager.instance.iam_act(serial, serial_grp);
        }
        else
        {
            // Any other destination is treated as a keyword for an in-game view, and one that maps
            // to None ends in callback_2 with no action log.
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

        // Every branch above ends by saving the session time for the serial and detaching. Here
        // the callback runs before the detach, while OnClickCancel detaches first.
        BaseSingleton<IAMData>.Instance.saveSessionTime(serial, (int)RootData.instance.ServerTime);
        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
        m_Root.DetachFrame(m_Name);
    }

    public void OnClickCancel()
    {
        BaseSingleton<IAMData>.Instance.saveSessionTime(serial, (int)RootData.instance.ServerTime);

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
        m_Root.DetachFrame(m_Name);

        callback_2();
    }

    public void OnClickNotToday()
    {
        // Stores the opt-out time under the same serial, in place of the session time that cancel
        // saves.
        BaseSingleton<IAMData>.Instance.saveTodayNotShowTIme(serial, (int)RootData.instance.ServerTime);

        BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_1, SoundLayer.Popup);
        m_Root.DetachFrame(m_Name);

        callback_2();
    }

    /// <summary>
    /// Animation event handler: type 1 sets the contents' scale to 1.001 on every axis, and other
    /// types do nothing.
    /// </summary>
    void onAnimationEvent(int type)
    {
        if (type == 1)
        {
            transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
        }
    }
}
