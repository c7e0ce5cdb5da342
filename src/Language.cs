/// <summary>
/// Language codes of the string table columns.
/// </summary>
public class Language
{
	public const string KOREAN = "ko";
	public const string ENGLISH = "en";
	public const string CHINA = "zh";
}
