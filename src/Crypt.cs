using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// AES-256 (CBC, PKCS7) of the server protocol. The key string is taken as UTF-8 bytes, padded with
/// zeros or cut to 32 bytes, and its first 16 bytes are the IV. Cipher text travels as Base64.
/// </summary>
public class Crypt
{
    private byte[] m_Key = new byte[32];
    private byte[] m_IV = new byte[16];

    public Crypt( string key )
    {
        byte[] bytes = Encoding.UTF8.GetBytes( key );
        Array.Copy( bytes, m_Key, Math.Min( bytes.Length, m_Key.Length ) );
        Array.Copy( m_Key, m_IV, m_IV.Length );
    }

    public string AESEncrypt256( string plain )
    {
        using( Aes aes = Aes.Create() )
        {
            aes.Key = m_Key;
            byte[] data = Encoding.UTF8.GetBytes( plain );
            return Convert.ToBase64String( aes.EncryptCbc( data, m_IV, PaddingMode.PKCS7 ) );
        }
    }

    public string AESDecrypt256( string cipher )
    {
        using( Aes aes = Aes.Create() )
        {
            aes.Key = m_Key;
            byte[] data = Convert.FromBase64String( cipher );
            return Encoding.UTF8.GetString( aes.DecryptCbc( data, m_IV, PaddingMode.PKCS7 ) );
        }
    }
}
