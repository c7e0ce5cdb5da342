/*
 * Shows a five-star rating pop-up. Pressing a star sets the count, and confirming saves it and
 * opens the store page at five stars; cancelling saves zero.
 */
using UnityEngine;

/// <summary>
/// Store rating pop-up; the chosen star count is kept across showings in starCount.
/// </summary>
public class FrameModalEvaluate : FrameBase
{
    private int starCount;

    private void Awake()
    {
    }

    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalEvaluate;
        m_Type = FRAME_TYPE.Modal;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup, SoundTag.None, false, 1f);
        gameObject.SetActive(true);

        setStars(starCount);
    }

    public override void Escape()
    {
    }

    public void OnPressStars(GameObject go)
    {
        // The part after the first underscore in the button name is a zero-based index, so an
        // index of 2 selects three stars.
        int count = int.Parse(go.name.Split("_".ToCharArray())[1]);
        MgrSound.Instance.PlaySound(CommonSound.SLOT_BET_CHANGE, SoundLayer.Popup, SoundTag.None, false, 1f);
        setStars(count + 1);
    }

    private void setStars(int count)
    {
        for (int i = 0; i < 5; i++)
        {
            // Turns on items 0 to count minus 1; for a count of 3 that is item_0 to item_2, and a
            // count of 0 hides all five.
            transform.FindChild("contents/items/item_" + i).gameObject.SetActive(i + 1 <= count);
        }

        starCount = count;
    }

    public void OnConfirm()
    {
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.None, SoundTag.None, false, 1f);
        m_Root.DetachFrame(m_Name);

        // The chosen count is saved on confirm; cancelling saves 0 instead.
        PlayerPrefs.SetInt(UserData.LOCAL_EVALUATE_INDEX, starCount);
        // Only a full five stars opens the store URL.
        if (starCount >= 5)
        {
            Application.OpenURL(GameDebug.GOOGLEPLAY_URL);
        }
    }

    public void OnCancel()
    {
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.None, SoundTag.None, false, 1f);
        m_Root.DetachFrame(m_Name);

        PlayerPrefs.SetInt(UserData.LOCAL_EVALUATE_INDEX, 0);
    }

    private void onAnimationEvent(int type)
    {
        if (type == 1)
        {
            transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
        }
    }
}
