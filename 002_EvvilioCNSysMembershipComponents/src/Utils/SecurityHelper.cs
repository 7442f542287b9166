/*
 * Turns strings into hashes or reversible DES text, chosen by CryptProvider. MD5 goes through
 * FormsAuthentication as hex, SHA1 gives Base64 of the UTF-8 digest, and DES encrypts UTF-8 bytes
 * with key and IV arrays fixed in the code, output as Base64. Only DES can be decrypted, and the
 * overloads without a provider use DES. Every public method returns an empty string for null or
 * empty input.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace Evvilio.CN.SysMembership.Components.Utils
{
    public enum CryptProvider
    {
        MD5, SHA1, DES
    }

    public class SecurityHelper
    {
        public static string Encrypt(string str, CryptProvider cryptProvider)
        {
            if (str != null && str != "")
            {
                switch (cryptProvider)
                {
                    case CryptProvider.MD5:
                        return Encrypt_MD5(str);
                    case CryptProvider.SHA1:
                        return Encrypt_SHA1(str);
                    case CryptProvider.DES:
                        return Encrypt_DES(str);
                    // Any other value, such as one cast from an out-of-range int, falls back to
                    // DES.
                    default:
                        return Encrypt_DES(str);
                }
            }

            return "";
        }

        public static string Decrypt(string str, CryptProvider cryptProvider)
        {
            if (str != null && str != "")
            {
                // Hashes cannot be reversed, so every provider, MD5 and SHA1 included, is
                // decrypted as DES.
                switch (cryptProvider)
                {
                    case CryptProvider.DES:
                        return Decrypt_DES(str);
                    default:
                        return Decrypt_DES(str);
                }
            }

            return "";
        }

        public static string Decrypt(string str)
        {
            if (str != null && str != "")
            {
                return Decrypt_DES(str);
            }

            return "";
        }

        public static string Encrypt(string str)
        {
            if (str != null && str != "")
            {
                return Encrypt_DES(str);
            }

            return "";
        }

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Encrypt_MD5(string str)
        {
            if (str != null && str != "")
            {
                return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "md5");
            }

            return "";
        }

        private static string Encrypt_SHA1(string str)
        {
            if (str != null && str != "")
            {
                SHA1 my = new SHA1CryptoServiceProvider();
                byte[] s = new byte[str.Length];
                s = UTF8Encoding.UTF8.GetBytes(str);
                byte[] sout = my.ComputeHash(s, 0, s.Length);
                // A SHA-1 digest is 20 bytes, so this Base64 result is always 28 characters.
                return Convert.ToBase64String(sout);
            }

            return "";
        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Encrypt_DES(string str)
        {
            if (str != null && str != "")
            {
                byte[] Key = new byte[8] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                byte[] IV = new byte[8] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

                // The UTF-8 bytes of str are the data encrypted. Key and IV are the same on every
                // call, so equal input always gives equal output.
                byte[] byKey = Encoding.UTF8.GetBytes(str);

                MemoryStream ms = new MemoryStream();
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(Key, IV), CryptoStreamMode.Write);
                cs.Write(byKey, 0, byKey.Length);
                // FlushFinalBlock pads and writes the last 8-byte block; without it that block
                // would be missing. For example, 5 input bytes become one 8-byte block, which is
                // 12 Base64 characters.
                cs.FlushFinalBlock();
                byte[] bits = ms.GetBuffer();

                // GetBuffer can return an array longer than the data, so only the first ms.Length
                // bytes are encoded.
                return Convert.ToBase64String(bits, 0, (int)ms.Length);
            }

            return "";
        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Decrypt_DES(string str)
        {
            if (str != null && str != "")
            {
                byte[] Key = new byte[8] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                byte[] IV = new byte[8] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

                // The input must be valid Base64 and must decrypt with the same Key and IV, or the
                // conversion or the padding check throws.
                byte[] bits = Convert.FromBase64String(str);

                MemoryStream ms = new MemoryStream(bits, 0, bits.Length);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(Key, IV), CryptoStreamMode.Read);
                // The decrypted bytes are read back as UTF-8, the encoding Encrypt_DES used for
                // the plain text.
                StreamReader sr = new StreamReader(cs, Encoding.UTF8);
                return sr.ReadToEnd();
            }

            return "";
        }
    }
}
