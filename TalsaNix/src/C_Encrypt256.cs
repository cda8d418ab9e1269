/*
 * Encrypts and decrypts ASCII text with Rijndael in CBC mode, using a 256-bit key, a 256-bit block
 * and zero padding, with Base64 for the ciphertext. The one-argument overloads pass the class's
 * fixed key and IV strings to the three-argument ones, so text decrypts only with the same key and
 * IV it was encrypted with.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public class C_Encrypt256
{
    /// <summary>
    /// Turned into key bytes with ASCII encoding, so it must be 32 single-byte characters to match
    /// KeySize 256; the IV must likewise fill the 256-bit block.
    /// </summary>
    private const string sKy = "YOUR_32_CHAR_KEY_PLACEHOLDER_000";
    private const string sIV = "YOUR_32_CHAR_IV_PLACEHOLDER_0000";

    #region Decrypt

    public static string DecryptRJ256(string prm_text_to_decrypt)
    {
        return DecryptRJ256(sKy, sIV, prm_text_to_decrypt);
    }

    public static string DecryptRJ256(string prm_key, string prm_iv, string prm_text_to_decrypt)
    {
        var sEncryptedString = prm_text_to_decrypt;

        var myRijndael = new RijndaelManaged();            
        myRijndael.Padding = PaddingMode.Zeros;
        myRijndael.Mode = CipherMode.CBC;
        myRijndael.KeySize = 256;
        myRijndael.BlockSize = 256;

        byte[] key = Encoding.ASCII.GetBytes(prm_key);
        byte[] IV = Encoding.ASCII.GetBytes(prm_iv);
        var decryptor = myRijndael.CreateDecryptor(key, IV);

        // Throws FormatException when the input is not valid Base64.
        var sEncrypted = Convert.FromBase64String(sEncryptedString);
        var fromEncrypt = new byte[sEncrypted.Length];
        var msDecrypt = new MemoryStream(sEncrypted);
        var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
        csDecrypt.Read(fromEncrypt, 0, fromEncrypt.Length);

        var sEncrypt = Encoding.ASCII.GetString(fromEncrypt);
        // Zero padding stores no length, so the trailing zero bytes are trimmed after decryption;
        // any '\0' characters that ended the plaintext are lost as well.
        return sEncrypt != null ? sEncrypt.Trim('\0') : null;
    }
    #endregion Decrypt

    #region Encrypt
    public static string EncryptRJ256(string prm_text_to_encrypt)
    {
        return EncryptRJ256(sKy, sIV, prm_text_to_encrypt);
    }

    public static string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt)
    {

        var sToEncrypt = prm_text_to_encrypt;

        var myRijndael = new RijndaelManaged();
        myRijndael.Padding = PaddingMode.Zeros;
        myRijndael.Mode = CipherMode.CBC;
        myRijndael.KeySize = 256;
        myRijndael.BlockSize = 256;

        byte[] key = Encoding.ASCII.GetBytes(prm_key);
        byte[] IV = Encoding.ASCII.GetBytes(prm_iv);

        var encryptor = myRijndael.CreateEncryptor(key, IV);

        var msEncrypt = new MemoryStream();
        var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

        // ASCII encoding turns characters outside its range into '?', so such text does not
        // survive a round trip.
        var toEncrypt = Encoding.ASCII.GetBytes(sToEncrypt);

        csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
        // FlushFinalBlock pads the last partial block with zeros and writes it; without it the
        // final block would be missing from msEncrypt.
        csEncrypt.FlushFinalBlock();

        var encrypted = msEncrypt.ToArray();

        return (Convert.ToBase64String(encrypted));
    }
    #endregion Encrypt
}
