/*
 * Encrypts and decrypts byte arrays with AES in CBC mode with PKCS7 padding, deriving the key and
 * IV from a password via PBKDF2 (Rfc2898DeriveBytes) with the salt and iteration count given at
 * construction. Each call builds a fresh deriver, so the same password yields the same key and IV,
 * which is what lets Decrypt reverse Encrypt.
 */
using System.Security.Cryptography;

namespace DortaVan.Cache.Core.Encryption
{
    public class AesEncryptor
    {
        private readonly int _keySize;
        private readonly int _iterations;
        private readonly byte[] _salt;

        public AesEncryptor(int keySize, int iterations, byte[] salt)
        {
            _keySize = keySize;
            _iterations = iterations;
            _salt = salt;
        }

        public byte[] Decrypt(byte[] data, string password)
        {
            using (var pdb = CreateKey(password))
            using (var aes = CreateAes(pdb))
            using (var decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] Encrypt(byte[] data, string password)
        {
            using (var pdb = CreateKey(password))
            using (var aes = CreateAes(pdb))
            using (var encryptor = aes.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private Aes CreateAes(Rfc2898DeriveBytes pdb)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.KeySize = _keySize;
            aes.BlockSize = 128;
            // The key takes the deriver's first keySize/8 bytes (32 for 256 bits) and the IV the
            // next 16, so both methods must read them in this order.
            aes.Key = pdb.GetBytes(_keySize / 8);
            aes.IV = pdb.GetBytes(16);
            return aes;
        }

        private Rfc2898DeriveBytes CreateKey(string password)
        {
            return new Rfc2898DeriveBytes(password, _salt, _iterations);
        }
    }
}
