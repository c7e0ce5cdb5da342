using UnityEngine;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// PlayerPrefs whose values are stored AES-encrypted (Crypt, with this class's own key) under an
/// MD5 hash of the key, so saved money and ids cannot be read or edited by hand.
/// </summary>
public class EncryptedPlayerPrefs
{
	private static Crypt s_Crypt = new Crypt( "local-prefs-7Qm2xK9dLr4Tz8W" );

	public static void SetString( string key, string value )
	{
		PlayerPrefs.SetString( HashKey( key ), s_Crypt.AESEncrypt256( value ) );
	}

	public static string GetString( string key, string defaultValue )
	{
		string hashKey = HashKey( key );
		if( !PlayerPrefs.HasKey( hashKey ) )
		{
			return defaultValue;
		}
		return s_Crypt.AESDecrypt256( PlayerPrefs.GetString( hashKey ) );
	}

	public static void SetInt( string key, int value )
	{
		SetString( key, value.ToString() );
	}

	public static int GetInt( string key, int defaultValue )
	{
		return int.Parse( GetString( key, defaultValue.ToString() ) );
	}

	public static void DeleteKey( string key )
	{
		PlayerPrefs.DeleteKey( HashKey( key ) );
	}

	private static string HashKey( string key )
	{
		byte[] hash = MD5.HashData( Encoding.UTF8.GetBytes( key ) );
		StringBuilder builder = new StringBuilder();
		foreach( byte b in hash )
		{
			builder.Append( b.ToString( "x2" ) );
		}
		return builder.ToString();
	}
}
