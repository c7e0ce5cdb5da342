/*
 * Shows a class-promotion modal built from UserData.classIndex. OnEnter looks up the matching
 * ClassTableData row to fill three description labels with the class name. It also picks the medal
 * and horse sprites for that class and applies a hand-set scale, position and flip layout for
 * classes 1 to 4. Escape is left empty, so only OnClickCollect closes the pop-up.
 */
using UnityEngine;

public class FrameModalClassUp : FrameBase
{

    private UISprite sprite_medal;
    private UISprite sprite_horse_0;
    private UISprite sprite_horse_1;
    private UILabel label_descript_0;
    private UILabel label_descript_1;
    private UILabel label_descript_2;

    private void Awake()
    {
        sprite_medal = transform.FindChild("contents/sprite_medal").GetComponent<UISprite>();
        sprite_horse_0 = transform.FindChild("contents/sprite_horse_0").GetComponent<UISprite>();
        sprite_horse_1 = transform.FindChild("contents/sprite_horse_1").GetComponent<UISprite>();
        label_descript_0 = transform.FindChild("contents/label_descript_0").GetComponent<UILabel>();
        label_descript_1 = transform.FindChild("contents/label_descript_1").GetComponent<UILabel>();
        label_descript_2 = transform.FindChild("contents/label_descript_2").GetComponent<UILabel>();
    }

    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalClassUp;
        m_Type = FRAME_TYPE.Modal;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_3, SoundLayer.Popup, SoundTag.None, false, 1f);
        gameObject.SetActive(true);
        // The table is keyed by the class index as a string, so class 2 looks up uid "2".
        ClassTableData table = MgrTable.GetValue<ClassTableData>("uid", UserData.instance.classIndex.ToString());

        // Both horse sprites use the same image; they differ only in position and flip below.
        sprite_medal.spriteName = "[DV]5_lobby-02_[btn]class_up_trophy_" + UserData.instance.classIndex;
        sprite_horse_0.spriteName = "[DV]5_lobby-02_[btn]class_trophy_" + UserData.instance.classIndex;
        sprite_horse_1.spriteName = "[DV]5_lobby-02_[btn]class_trophy_" + UserData.instance.classIndex;

        // Resizes both horse sprites to their new image's native size before the per-class scale
        // is applied.
        sprite_horse_0.MakePixelPerfect();
        sprite_horse_1.MakePixelPerfect();

        label_descript_0.text = string.Format(StringTable.CLASS_UP_DESCRIPT_0, table.name);
        label_descript_1.text = string.Format(StringTable.CLASS_UP_DESCRIPT_1, table.name);
        label_descript_2.text = string.Format(StringTable.CLASS_UP_DESCRIPT_2, table.name);

        // Class 0, and any index above 4, leaves the sprites at whatever scale, position and flip
        // they already have.
        if (UserData.instance.classIndex == 0)
        {
        }
        else if (UserData.instance.classIndex == 1)
        {
            // Horses sit at mirrored x positions with exactly one flipped; classes 1 and 3 flip
            // the right-hand sprite, and classes 2 and 4 flip the left-hand one.
            sprite_medal.transform.localScale = new Vector3(1f, 1f, 1f);
            sprite_horse_0.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            sprite_horse_1.transform.localScale = new Vector3(0.6f, 0.6f, 1f);

            sprite_medal.transform.localPosition = new Vector3(0f, 87f, 0f);
            sprite_horse_0.transform.localPosition = new Vector3(-200f, 76.4f, 0f);
            sprite_horse_1.transform.localPosition = new Vector3(200f, 76.4f, 0f);
            sprite_horse_0.flip = UISprite.Flip.Nothing;
            sprite_horse_1.flip = UISprite.Flip.Horizontally;
        }
        else if (UserData.instance.classIndex == 2)
        {
            sprite_medal.transform.localScale = new Vector3(1f, 1f, 1f);
            sprite_horse_0.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            sprite_horse_1.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            sprite_medal.transform.localPosition = new Vector3(0f, 87f, 0f);
            sprite_horse_0.transform.localPosition = new Vector3(-201f, 83.4f, 0f);
            sprite_horse_1.transform.localPosition = new Vector3(201f, 83.4f, 0f);
            sprite_horse_0.flip = UISprite.Flip.Horizontally;
            sprite_horse_1.flip = UISprite.Flip.Nothing;
        }
        else if (UserData.instance.classIndex == 3)
        {
            // Classes 3 and 4 enlarge the medal, to 1.1 and 1.2, and raise it to match.
            sprite_medal.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
            sprite_horse_0.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            sprite_horse_1.transform.localScale = new Vector3(0.6f, 0.6f, 1f);

            sprite_medal.transform.localPosition = new Vector3(0f, 96.5f, 0f);
            sprite_horse_0.transform.localPosition = new Vector3(-245f, 110f, 0f);
            sprite_horse_1.transform.localPosition = new Vector3(245f, 110f, 0f);
            sprite_horse_0.flip = UISprite.Flip.Nothing;
            sprite_horse_1.flip = UISprite.Flip.Horizontally;
        }
        else if (UserData.instance.classIndex == 4)
        {
            sprite_medal.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            sprite_horse_0.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            sprite_horse_1.transform.localScale = new Vector3(0.6f, 0.6f, 1f);

            sprite_medal.transform.localPosition = new Vector3(0f, 107.8f, 0f);
            sprite_horse_0.transform.localPosition = new Vector3(-232f, 105f, 0f);
            sprite_horse_1.transform.localPosition = new Vector3(232f, 105f, 0f);
            sprite_horse_0.flip = UISprite.Flip.Horizontally;
            sprite_horse_1.flip = UISprite.Flip.Nothing;
        }
    }

    /// <summary>
    /// Left empty so the escape input does not close this pop-up.
    /// </summary>
    public override void Escape()
    {
    }

    public void OnClickCollect()
    {
        MgrSound.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.None, SoundTag.None, false, 1f);
        m_Root.DetachFrame(m_Name);
    }

    /// <summary>
    /// Only event type 1 has an effect; other values are ignored.
    /// </summary>
    private void onAnimationEvent(int type)
    {
        if (type == 1)
        {
            transform.FindChild("contents").localScale = new Vector3(1.001f, 1.001f, 1.001f);
        }
    }
}
