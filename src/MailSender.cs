/*
 * Opens the device mail client with a support address, a fixed subject and a body carrying
 * diagnostics: server time, guest and Facebook ids, version and locale, device model and OS.
 */
using UnityEngine;

public class MailSender : MonoBehaviour
{
	public void EmailUs()
	{
		BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.COMMON_CLICK_2, SoundLayer.Popup, SoundTag.None);

        string email = "support@game-studio.example";
		string subject = MyEscapeURL("Customer Service Contact");
		string body = MyEscapeURL("\n\n\n\n\n______________________________\n\nPlease Do Not Modify This\n\n" + RootData.instance.ServerTime + "\n\n" + UserData.instance.GuestId + "/" + FB.UserId + "\n\n" + RootData.instance.GetVersion() + RootData.instance.GetLocaleInfo() + "\n\nModel: " + SystemInfo.deviceModel + "\n\nOS: " + SystemInfo.operatingSystem + "\n\n______________________________\n\n\n");
		Application.OpenURL ("mailto:"+email+"?subject="+subject+"&body="+body); // 유저가 email을 보낼 여지를 제공
	}

	private string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
