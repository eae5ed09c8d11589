/*
 * MD5 of a string's UTF-8 bytes as 32 lowercase hex digits.
 */
using System.Security.Cryptography;
using System.Text;

namespace Dorrimex.Security
{
    public static class MD5Util
    {
        public static string GetMD5(string str)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
                var builder = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    // "x2" writes each byte as two lowercase hex digits with a leading zero, so
                    // byte 10 becomes "0a" and the 16-byte hash gives 32 characters.
                    builder.Append(hash[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
