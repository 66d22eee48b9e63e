using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TalroFen
{
    public class Cryptography
    {
        private static readonly string PasswordHash = "PASSWORD_HASH_PLACEHOLDER";
        private static readonly string SaltKey = "SALT_KEY_PLACEHOLDER";
        private static readonly string IVKey = "IV_PLACEHOLDER16";

        /// <summary>
        /// Encrypts specified plaintext using Rijndael symmetric key algorithm
        /// and returns a base64-encoded result.
        /// </summary>
        /// <param name="plainText">
        /// Plaintext value to be encrypted.
        /// </param>
        /// <returns>
        /// Encrypted value formatted as a base64-encoded string.
        /// </returns>
        public static string Encrypt(string plainText)
        {
            // Convert our plaintext into a byte array.
            // Let us assume that plaintext contains UTF8-encoded characters.
            byte[] _plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // First, we must create a password, from which the key will be derived.
            // This password will be generated from the specified passphrase and 
            // salt value.
            Rfc2898DeriveBytes _password = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey));

            // Use the password to generate pseudo-random bytes for the encryption
            // key. Specify the size of the key in bytes (instead of bits).
            byte[] _keyBytes = _password.GetBytes(32);

            // Create Rijndael encryption object.
            RijndaelManaged _objRijndael = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };

            // Generate encryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key 
            // bytes.
            ICryptoTransform _encryptor = _objRijndael.CreateEncryptor(_keyBytes, Encoding.ASCII.GetBytes(IVKey));

            // Define memory stream which will be used to hold encrypted data.
            byte[] _cipherTextBytes;
            using (MemoryStream _objMemoryStream = new MemoryStream())
            {
                // Define cryptographic stream (always use Write mode for encryption).
                using (CryptoStream _objCryptoStream = new CryptoStream(_objMemoryStream, _encryptor, CryptoStreamMode.Write))
                {
                    // Start encrypting.
                    _objCryptoStream.Write(_plainTextBytes, 0, _plainTextBytes.Length);

                    // Finish encrypting.
                    _objCryptoStream.FlushFinalBlock();

                    _cipherTextBytes = _objMemoryStream.ToArray();
                    _objCryptoStream.Close();
                }
                _objMemoryStream.Close();
            }


            // Convert encrypted data into a base64-encoded string.
            string _cipherText = Convert.ToBase64String(_cipherTextBytes);

            // Return encrypted string.
            return _cipherText;
        }

        /// <summary>
        /// Decrypts specified ciphertext using Rijndael symmetric key algorithm.
        /// </summary>
        /// <param name="encryptedText">
        /// Base64-formatted ciphertext value.
        /// </param>
        /// <returns>
        /// Decrypted string value.
        /// </returns>
        public static string Decrypt(string encryptedText)
        {
            // Convert our ciphertext into a byte array.
            byte[] _cipherTextBytes = Convert.FromBase64String(encryptedText);

            // First, we must create a password, from which the key will be 
            // derived. This password will be generated from the specified 
            // passphrase and salt value.
            Rfc2898DeriveBytes _password = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey));

            // Use the password to generate pseudo-random bytes for the encryption
            // key. Specify the size of the key in bytes (instead of bits).
            byte[] _keyBytes = _password.GetBytes(32);

            // Create Rijndael encryption object.
            RijndaelManaged _objRijndael = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.None };

            // Generate decryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key bytes.
            ICryptoTransform _decryptor = _objRijndael.CreateDecryptor(_keyBytes, Encoding.ASCII.GetBytes(IVKey));

            // Define memory stream which holds the encrypted data.
            MemoryStream _objMemoryStream = new MemoryStream(_cipherTextBytes);

            // Define cryptographic stream (always use Read mode for decryption).
            CryptoStream _objCryptoStream = new CryptoStream(_objMemoryStream, _decryptor, CryptoStreamMode.Read);

            // Since at this point we don't know what the size of decrypted data
            // will be, allocate the buffer long enough to hold ciphertext;
            // plaintext is never longer than ciphertext.
            byte[] _plainTextBytes = new byte[_cipherTextBytes.Length];

            // Start decrypting. A read may return only part of the data, so read until the end.
            int _decryptedByteCount = 0, _readCount;
            while ((_readCount = _objCryptoStream.Read(_plainTextBytes, _decryptedByteCount, _plainTextBytes.Length - _decryptedByteCount)) > 0)
                _decryptedByteCount += _readCount;

            // Close both streams.
            _objMemoryStream.Close();
            _objCryptoStream.Close();

            // Convert decrypted data into a string. 
            // Let us assume that the original plaintext string was UTF8-encoded.
            string _plainText = Encoding.UTF8.GetString(_plainTextBytes, 0, _decryptedByteCount);

            return _plainText.TrimEnd("\0".ToCharArray());
        }


        public static string Encode(string encodeMe)
        {
            byte[] encoded = System.Text.Encoding.UTF8.GetBytes(encodeMe);
            return Convert.ToBase64String(encoded);
        }
        public static string Decode(string decodeMe)
        {
            byte[] encoded = Convert.FromBase64String(decodeMe);
            return System.Text.Encoding.UTF8.GetString(encoded);
        }
    }

}
