/*
 * Encrypts text with DES and writes the ciphertext as uppercase hex; Decrypt reverses both steps.
 * Create turns any key string into an 8-byte key, taken from the first 8 bytes of its MD5 hash,
 * and uses the same bytes as the IV. Because of this, the same text and key always produce the
 * same hex, which lets stored ciphertexts be compared directly. Decode tries DefaultKey and falls
 * back to the input when that fails.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SelraDex.Common
{
    /// <summary>
    /// DES 加密：后台密码与支付密码以 salt 为密钥加密保存，比较密文
    /// </summary>
    public static class DESEncrypt
    {
        /// <summary>
        /// 外部链接带来的密码所用的默认密钥
        /// </summary>
        private const string DefaultKey = "SelraDex";

        public static string Encrypt(string Text, string sKey)
        {
            using (DESCryptoServiceProvider des = Create(sKey))
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] inputByteArray = Encoding.UTF8.GetBytes(Text);
                // Disposing the CryptoStream flushes the final padded block into ms before it is
                // read. ToArray still works on the MemoryStream after the CryptoStream has closed
                // it.
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(inputByteArray, 0, inputByteArray.Length);
                }
                StringBuilder ret = new StringBuilder();
                foreach (byte b in ms.ToArray())
                {
                    // Each byte becomes two hex digits, so 8 cipher bytes give 16 characters; for
                    // example, byte 10 gives 0A.
                    ret.AppendFormat("{0:X2}", b);
                }
                return ret.ToString();
            }
        }

        public static string Decrypt(string Text, string sKey)
        {
            using (DESCryptoServiceProvider des = Create(sKey))
            using (MemoryStream ms = new MemoryStream())
            {
                // Reads two hex digits per byte, so an odd trailing character is dropped. A pair
                // that is not hex makes Convert.ToByte throw.
                byte[] inputByteArray = new byte[Text.Length / 2];
                for (int x = 0; x < inputByteArray.Length; x++)
                {
                    inputByteArray[x] = Convert.ToByte(Text.Substring(x * 2, 2), 16);
                }
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    // A wrong key or altered text can fail the padding check here and throw a
                    // CryptographicException.
                    cs.Write(inputByteArray, 0, inputByteArray.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// 解开以默认密钥加密的文本；不是密文时原样返回
        /// </summary>
        public static string Decode(string Text)
        {
            try
            {
                return Decrypt(Text, DefaultKey);
            }
            catch (Exception)
            {
                // Any failure returns the input unchanged, so text that is not hex ciphertext
                // under DefaultKey passes through. Failures include bad hex, a null Text or a
                // padding error.
                return Text;
            }
        }

        private static DESCryptoServiceProvider Create(string sKey)
        {
            byte[] key = new byte[8];
            // A null sKey is hashed as an empty string, and only the first 8 of the 16 hash bytes
            // are kept.
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(sKey ?? ""));
            Array.Copy(hash, key, 8);
            return new DESCryptoServiceProvider { Key = key, IV = key };
        }
    }
}
