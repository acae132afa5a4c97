/*
 * Returns the SHA-256 of the stream, read from its current position to the end, as 64 uppercase
 * hex digits; for example, byte 0x0A becomes "0A".
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace DortaVan.Cache
{
    public static class HashCalculator
    {
        public static string Calculate(Stream stream)
        {
            using var sha256 = SHA256.Create();
            var hash = sha256.ComputeHash(stream);
            return string.Join("", hash.Select(x => x.ToString("X2")));
        }
    }
}
