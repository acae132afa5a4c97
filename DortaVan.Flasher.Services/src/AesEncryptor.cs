/*
 * Encrypts and decrypts whole byte arrays with AES in CBC mode with PKCS7 padding. Both the key
 * and the IV are derived from a password through Rfc2898DeriveBytes, using the salt and iteration
 * count given to the constructor. Encrypt and Decrypt each build a fresh derivation object, so the
 * same password, salt and iterations give the same key and IV in both directions.
 */
using System.Security.Cryptography;
using System.Text;

namespace DortaVan.Flasher.Services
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
            using var pdb = CreateKey(password);
            using var aes = CreateAes(pdb);
            using var transformer = aes.CreateDecryptor();

            // A wrong password usually fails the PKCS7 padding check here and throws a
            // CryptographicException.
            return transformer.TransformFinalBlock(data, 0, data.Length);
        }

        private Aes CreateAes(Rfc2898DeriveBytes pdb)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.KeySize = _keySize;
            aes.BlockSize = 128;
            // The key bytes are read first from the derivation stream and the IV comes after them,
            // so this order must stay the same for both directions. For a 256-bit key size it
            // reads 32 bytes, then 16.
            aes.Key = pdb.GetBytes(_keySize / 8);
            aes.IV = pdb.GetBytes(16);

            return aes;
        }

        public byte[] Encrypt(byte[] data, string password)
        {
            using var pdb = CreateKey(password);
            using var aes = CreateAes(pdb);
            using var transformer = aes.CreateEncryptor();

            return transformer.TransformFinalBlock(data, 0, data.Length);
        }

        private Rfc2898DeriveBytes CreateKey(string password)
        {
            return new Rfc2898DeriveBytes(password, _salt, _iterations);
        }

    }
}
