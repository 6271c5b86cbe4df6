// Stand-in for the maker's helper library (ToolsHelper): AES encryption of a text.
using System;
using System.Security.Cryptography;
using System.Text;

namespace ToolsHelper
{
    public static class AESManage
    {
        // The stand-in's own key and IV; a fixed IV makes the same text encrypt the same way.
        private static readonly byte[] _key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("ToolsHelper.AESManage.Key"));
        private static readonly byte[] _iv = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("ToolsHelper.AESManage.IV"));

        /// <summary>
        /// AES-256-CBC of the UTF-8 text, as Base64 when toBase64 is set, else as hex.
        /// </summary>
        public static string AESEncrypt(string text, bool toBase64)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(_key, _iv))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                return toBase64 ? Convert.ToBase64String(cipher) : BitConverter.ToString(cipher).Replace("-", "");
            }
        }
    }
}
