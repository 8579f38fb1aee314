/*
 * Encrypts and decrypts text with AES-256 in CBC mode with PKCS7 padding. The key is derived from
 * the class's constants through Rfc2898DeriveBytes, so every call uses the same key. Encrypt
 * prepends a fresh random IV to the ciphertext and returns Base64, and Decrypt expects exactly
 * that layout.
 */
namespace AppMedicamentos.Soporte.Framework.Helpers
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Cifra y descifra los archivos que la aplicación guarda en el dispositivo (AES con la llave de la aplicación)
    /// </summary>
    public static class CipherHelper
    {
        #region Attributes

        private const string KeyApp = "AppMedicamentos.Vallano.Cache";

        private static readonly byte[] SaltApp = Encoding.UTF8.GetBytes("Vallano.Medicamentos");

        /// <summary>
        /// Length of the IV prefix; it equals the AES block size of 16 bytes.
        /// </summary>
        private const int SizeIV = 16;

        #endregion

        #region Methods

        /// <summary>
        /// Cifra el texto; el resultado (vector inicial + texto cifrado) se entrega en Base64
        /// </summary>
        public static string Encrypt(string text)
        {
            using (var aes = CreateAes())
            {
                // A new IV per call means the same text encrypts to different output each time;
                // the IV is stored in front so Decrypt can recover it.
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var data = Encoding.UTF8.GetBytes(text);
                    var cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    // Output length is 16 plus the padded ciphertext. For example, 5 UTF-8 bytes
                    // pad to 16, giving 32 bytes and 44 Base64 characters, while exactly 16 bytes
                    // pad to 32.
                    var result = new byte[SizeIV + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, result, 0, SizeIV);
                    Buffer.BlockCopy(cipher, 0, result, SizeIV, cipher.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        /// <summary>
        /// Descifra un texto cifrado con Encrypt
        /// </summary>
        public static string Decrypt(string text)
        {
            var data = Convert.FromBase64String(text);
            using (var aes = CreateAes())
            {
                var iv = new byte[SizeIV];
                // Input shorter than 16 bytes makes BlockCopy throw; a wrong key or altered data
                // normally fails at the padding check.
                Buffer.BlockCopy(data, 0, iv, 0, SizeIV);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, SizeIV, data.Length - SizeIV);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            // Runs 1000 iterations of key derivation on every Encrypt or Decrypt call; 32 bytes
            // gives a 256-bit key.
            using (var derive = new Rfc2898DeriveBytes(KeyApp, SaltApp, 1000))
            {
                aes.Key = derive.GetBytes(32);
            }
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        #endregion
    }
}
