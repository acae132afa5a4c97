using System.Security.Cryptography;
using System.Text;

namespace DortaVan.Files
{
    public static class FileExtensions
    {
        /// <summary>Lowercase hex MD5, as the backend gives it.</summary>
        public static string ComputeMd5Hex(this byte[] data)
        {
            using var md5 = MD5.Create();
            var sb = new StringBuilder();
            foreach (var b in md5.ComputeHash(data))
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        public static string ComputeMd5Hex(this string text) => Encoding.UTF8.GetBytes(text ?? string.Empty).ComputeMd5Hex();
    }
}
