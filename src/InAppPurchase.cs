/// <summary>
/// Store settings. GOOGLEPLAY_KEY is the app's licence public key (base64) that the billing and the
/// server check a purchase with; this is a placeholder, not a real key.
/// </summary>
public class InAppPurchase
{
	public const string GOOGLEPLAY_KEY = "UExBQ0VIT0xERVItTk9ULUEtUkVBTC1HT09HTEUtUExBWS1LRVk=";
}
