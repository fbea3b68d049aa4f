/*
 * Returns the MD5 hash of a string's UTF-8 bytes as lowercase hex, two characters per byte, which
 * gives 32 characters in all.
 */
using System.Security.Cryptography;
using System.Text;

public static class Crypto
{
    public static string GetMD5String(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            var result = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                result.Append(b.ToString("x2"));
            }
            return result.ToString();
        }
    }
}
