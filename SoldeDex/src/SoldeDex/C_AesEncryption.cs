/*
 * Turns strings into AES ciphertext and back, offering two text forms of the cipher bytes: Base64
 * through Encrypt/Decrypt and uppercase hexadecimal through EncryptToHexStr/DecryptFromHexStr.
 * Every public entry point first maps null or empty input to null. It then hands the bytes to one
 * shared pair of private routines, which build a fresh AES transform per call from the static key
 * and IV. A value must therefore be decoded with the same text form it was produced in, and with
 * the same key and IV. Text goes through a StreamWriter and a StreamReader, so the round trip
 * relies on their default UTF-8 encoding.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Dynamic;

namespace SoldeDex
{
    public class C_AesEncryption
    {
        public static AesCryptoServiceProvider aes = new AesCryptoServiceProvider();

        // Placeholder: supply the real 32-byte key
        static byte[] key = new byte[32];
        // Placeholder: supply the real 16-byte IV
        static byte[] IV = new byte[16];

        public static string Encrypt(string plainText)
        {
            if (String.IsNullOrEmpty(plainText))
                return null;

            // Worked example: a 5-character ASCII string becomes 5 UTF-8 bytes, which are padded
            // to one 16-byte AES block, and that block becomes 24 Base64 characters.
            return Convert.ToBase64String(EncryptStringToBytes_Aes(plainText, key, IV));
        }

        public static string Decrypt(string plainText)
        {
            if (String.IsNullOrEmpty(plainText))
                return null;

            // Malformed Base64 throws from Convert.FromBase64String before any decryption; only
            // null or empty input yields null.
            return DecryptStringFromBytes_Aes(Convert.FromBase64String(plainText), key, IV);
        }

        public static string EncryptToHexStr(string plainText)
        {
            if (String.IsNullOrEmpty(plainText))
                return null;

            // The same 16 cipher bytes from the example above become 32 hex characters, two per
            // byte.
            return ByteToHexStr(EncryptStringToBytes_Aes(plainText, key, IV));
        }

        public static string DecryptFromHexStr(string plainText)
        {
            if (String.IsNullOrEmpty(plainText))
                return null;

            return DecryptStringFromBytes_Aes(ByteFromHexStr(plainText), key, IV);
        }

        public static string ByteToHexStr(byte[] encrypted)
        {
            String hexStr = null;
            // Each byte is appended as two uppercase digits, e.g. 10 becomes "0A"; an empty array
            // leaves hexStr null, so null is returned rather than an empty string.
            foreach (byte str in encrypted)
            {
                hexStr += str.ToString("X2");
            }

            return hexStr;
        }

        public static byte[] ByteFromHexStr(string plainText)
        {
            // Two digits make one output byte, so "0AFF" (length 4) gives a 2-byte array; with an
            // odd length the last step reads plainText[i + 1] past the end and throws
            // IndexOutOfRangeException.
            byte[] bytes = new byte[plainText.Length / 2];

            for (int i = 0; i < plainText.Length; i += 2)
            {
                byte outputNum = 0;
                // A pair that is not valid hex fails TryParse and leaves that slot at 0 instead of
                // throwing.
                if (byte.TryParse(plainText[i].ToString() + plainText[i + 1].ToString(), System.Globalization.NumberStyles.HexNumber, null, out outputNum))
                {
                    // The slot is i / 2 for every pair, including i = 0; e.g. i = 2 writes
                    // bytes[1], and adding to a fresh zero slot is the same as assigning it.
                    int index = 0;
                    if (i > 0)
                        index = i / 2;
                    bytes[index] += outputNum;
                }
            }

            return bytes;
        }

        /// <summary>
        /// Writes the text through a StreamWriter into a write-mode CryptoStream over a
        /// MemoryStream; only Key and IV are set, so the algorithm's default mode and padding
        /// apply.
        /// </summary>
        static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
        {
            // Check arguments. 
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("Key");

            byte[] encrypted;

            // Create an AesCryptoServiceProvider object 
            // with the specified key and IV. 
            using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption. 
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream. 
                            swEncrypt.Write(plainText);
                        }
                        // Read only after the StreamWriter's using block has closed it, which also
                        // closes the CryptoStream and writes the final padded block; reading any
                        // earlier would miss that last block.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }


            // Return the encrypted bytes from the memory stream. 
            return encrypted;
        }

        /// <summary>
        /// Mirrors the encrypt routine by wrapping the cipher bytes in a read-mode CryptoStream and
        /// reading all text back; bytes that do not decrypt and unpad under this key and IV raise a
        /// CryptographicException.
        /// </summary>
        static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments. 
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("Key");

            // Declare the string used to hold 
            // the decrypted text. 
            string plaintext = null;

            // Create an AesCryptoServiceProvider object 
            // with the specified key and IV. 
            using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption. 
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {

                            // Read the decrypted bytes from the decrypting stream 
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            return plaintext;
        }
    }
}
