using UnityEngine;

/// <summary>
/// One notice of system.php 1. texture is the downloaded image of imageUrl, set by RootData.
/// </summary>
public class NoticeData
{
	public string imageUrl;
	public Texture texture;
}
