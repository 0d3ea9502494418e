/*
 * Encrypts strings to bytes and back with AES, using key and IV bytes taken from two UTF-8 string
 * constants. Encrypt(string) and Decrpyt(byte[]) derive those bytes, pass them to the
 * three-argument overloads and turn any exception into a null result. The overloads themselves let
 * exceptions propagate to the caller.
 */
using System.IO;
using System.Security.Cryptography;

namespace TagAccess.Models
{
    public class AESEncryptUtil
    {
        /// <summary>
        /// The key and IV bytes come from UTF-8 encoding these constants, so the IV must encode to
        /// 16 bytes and the key to 16, 24 or 32 bytes, or AesManaged throws.
        /// </summary>
        private const string IvKey = "<IV_PLACEHOLDER>";
        private const string keyAES = "<AES_KEY_PLACEHOLDER_32_BYTES__>";
        public static byte[] Encrypt(string data)
        {
            try
            {
                byte[] iv = System.Text.Encoding.UTF8.GetBytes(IvKey);
                byte[] bKeyAES = System.Text.Encoding.UTF8.GetBytes(keyAES);

                return Encrypt(data, bKeyAES, iv);
            }
            catch
            {
                // Any failure returns null, including a key or IV of the wrong length, so callers
                // must check for null rather than catch.
                return null;
            }
        }
        public static string Decrpyt(byte[] data)
        {
            try
            {
                byte[] iv = System.Text.Encoding.UTF8.GetBytes(IvKey);
                byte[] bKeyAES = System.Text.Encoding.UTF8.GetBytes(keyAES);
                return Decrypt(data, bKeyAES, iv);
            }
            catch
            {
                // A wrong key or altered ciphertext usually fails the padding check with a
                // CryptographicException, and a null input also throws; both end up here as null.
                return null;
            }
        }
        public static byte[] Encrypt(string plainText, byte[] Key, byte[] IV)
        {
            byte[] encrypted;
            using (AesManaged rijAlg = new AesManaged())
            {
                // AesManaged defaults to CBC mode with PKCS7 padding, so Decrypt must be given the
                // same key and IV.
                ICryptoTransform encryptor = rijAlg.CreateEncryptor(Key, IV);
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
                        // The array is read only after the StreamWriter has been disposed, which
                        // closes the CryptoStream and writes the final padded block;
                        // MemoryStream.ToArray still works on a closed stream. With PKCS7 padding,
                        // 5 UTF-8 bytes give 16 bytes of output and 16 bytes give 32.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }


            // Return the encrypted bytes from the memory stream.  
            return encrypted;
        }
        public static string Decrypt(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Declare the string used to hold  
            // the decrypted text.  
            string plaintext = null;

            using (AesManaged rijAlg = new AesManaged())
            {
                ICryptoTransform decryptor = rijAlg.CreateDecryptor(Key, IV);

                // Create the streams used for decryption.  
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        // StreamReader decodes as UTF-8 by default, which matches the default
                        // encoding of the StreamWriter in Encrypt.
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
