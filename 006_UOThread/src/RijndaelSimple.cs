/*
 * Encrypts and decrypts strings symmetrically; both directions build their transform in one helper
 * from the same pass phrase, salt, hash name, iteration count, initialization vector and key size,
 * so decrypting needs exactly the parameters used to encrypt. Plaintext is handled as UTF-8 and
 * ciphertext travels as Base64 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace UOThread
{
    /// <summary>
    /// Symmetric encryption of short texts (the connection limit kept in Business_Center.UZ):
    /// the key is derived from the pass phrase and salt, the text is encrypted with Rijndael in
    /// CBC mode and written as Base64.
    /// </summary>
    public static class RijndaelSimple
    {
        private static ICryptoTransform CreateTransform(bool encrypt, string passPhrase, string saltValue,
            string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // initVector's ASCII bytes are the IV as is, so it must be one block long, 16
            // characters for the default 128-bit block, or creating the transform throws.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
            // keySize is in bits and divided by 8 for bytes: 256 gives a 32-byte key; Rijndael
            // accepts 128, 192 or 256.
            byte[] keyBytes = password.GetBytes(keySize / 8);
            RijndaelManaged symmetricKey = new RijndaelManaged();
            // CBC with the default PKCS7 padding rounds the ciphertext up to whole 16-byte blocks:
            // a 5-byte text gives 16 bytes, which is 24 Base64 characters.
            symmetricKey.Mode = CipherMode.CBC;
            return encrypt ? symmetricKey.CreateEncryptor(keyBytes, initVectorBytes)
                           : symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
        }

        public static string Encrypt(string plainText, string passPhrase, string saltValue,
            string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            using (ICryptoTransform encryptor = CreateTransform(true, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize))
            {
                // TransformFinalBlock processes the whole input in one call and adds the padding.
                byte[] cipherTextBytes = encryptor.TransformFinalBlock(plainTextBytes, 0, plainTextBytes.Length);
                return Convert.ToBase64String(cipherTextBytes);
            }
        }

        public static string Decrypt(string cipherText, string passPhrase, string saltValue,
            string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // FromBase64String throws FormatException on text that is not Base64; a wrong key or
            // vector usually fails in TransformFinalBlock when the padding does not check out.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            using (ICryptoTransform decryptor = CreateTransform(false, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize))
            {
                byte[] plainTextBytes = decryptor.TransformFinalBlock(cipherTextBytes, 0, cipherTextBytes.Length);
                return Encoding.UTF8.GetString(plainTextBytes);
            }
        }
    }
}
