// Stand-in for the maker's RenleTro.Utility library: password hashing.
using System.Security.Cryptography;
using System.Text;

namespace RenleTro.Utility
{
    /// <summary>
    /// Hashing of the program's passwords.
    /// </summary>
    public static class Security
    {
        /// <summary>
        /// The SHA-256 of the text (UTF-8) as lowercase hex.
        /// </summary>
        public static string EncryptStringSHA256(string text)
        {
            return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text ?? "")));
        }
    }
}
