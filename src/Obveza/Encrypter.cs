/*
 * Derives an AES key and IV from a password and uses them to turn strings into encrypted bytes and
 * back, plus a helper that hashes text to MD5 hex. The constructor feeds the password and the
 * fixed SALT to Rfc2898DeriveBytes, so the same password always yields the same key and IV, and
 * bytes written by one instance decrypt with any other instance built from that password. Instance
 * methods forward to the static ones with the stored key and IV. The static methods log errors and
 * return an empty result instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace Obveza
{
    public class Encrypter
    {
        /// <summary>
        /// Default password shared by this constructor and SerializableObjectFileUtility, so both
        /// agree when no password is given.
        /// </summary>
        public const string genericPassword = "<GENERIC_PASSWORD>";

        private byte[] encryptionKey;
        private byte[] initializationVector;

        private readonly byte[] SALT = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f };

        public Encrypter(string password = genericPassword)
        {
            // Key and IV are read in order from one derived stream: the first 32 bytes become the
            // key and the next 16 become the IV.
            var rfc = new Rfc2898DeriveBytes(password, SALT);
            encryptionKey = rfc.GetBytes(32);
            initializationVector = rfc.GetBytes(16);
        }

        public byte[] Encrypt(string plainInput)
        {
            return Encrypt(plainInput, encryptionKey, initializationVector);
        }

        public string Decrypt(byte[] encryptedInput)
        {
            return Decrypt(encryptedInput, encryptionKey, initializationVector);
        }

        public static byte[] Encrypt(string plainInput, byte[] key, byte[] initializationVector)
        {
            byte[] encrypted = new byte[0];

            try
            {
                using (AesManaged cipher = new AesManaged())
                {
                    cipher.Key = key;
                    cipher.IV = initializationVector;

                    // Create an encryptor to perform the stream transform.
                    ICryptoTransform encryptor = cipher.CreateEncryptor(cipher.Key, cipher.IV);

                    using (var memoryStream = new MemoryStream())
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        // The writer must be disposed before ToArray, because disposing it closes
                        // the CryptoStream, which writes the final padded block into the
                        // MemoryStream.
                        using (var writer = new StreamWriter(cryptoStream))
                            writer.Write(plainInput);
                        encrypted = memoryStream.ToArray();
                    }

                }

                return encrypted;
            }
            catch (Exception e)
            {
                // A key that isn't 16, 24 or 32 bytes, or an IV that isn't 16 bytes, throws on
                // assignment and ends here with the empty array.
                Debug.Log("Encryption error: " + e);
                return encrypted;
            }
        }

        public static string Decrypt(byte[] encryptedInput, byte[] key, byte[] initializationVector)
        {
            var plaintext = string.Empty;

            try
            {
                using (var cipher = new AesManaged())
                {
                    cipher.Key = key;
                    cipher.IV = initializationVector;

                    // Create a decryptor to perform the stream transform.
                    ICryptoTransform decryptor = cipher.CreateDecryptor(cipher.Key, cipher.IV);

                    using (var memoryStream = new MemoryStream(encryptedInput))
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    using (var reader = new StreamReader(cryptoStream))
                        plaintext = reader.ReadToEnd();

                }
                return plaintext;
            }
            catch (Exception e)
            {
                // A wrong key or damaged data fails while reading, and plaintext is only set after
                // ReadToEnd completes, so the caller gets an empty string, not partial text.
                Debug.LogError("Decryption error: " + e);
                return plaintext;
            }
        }

        public static string CalculateMD5(string input)
        {
            // calculate the input hash
            using (MD5 md5 = MD5.Create())
            {
                // ASCII turns each non-ASCII character into '?', so inputs that differ only in
                // such characters hash the same.
                byte[] inputBytes = Encoding.ASCII.GetBytes(input);
                byte[] hash = md5.ComputeHash(inputBytes);

                // parse it in a string and return it
                StringBuilder sb = new StringBuilder();
                // Each hash byte becomes two uppercase hex digits (10 → "0A"), giving 32
                // characters for the 16-byte MD5.
                for (int i = 0; i < hash.Length; ++i)
                    sb.Append(hash[i].ToString("X2"));

                return sb.ToString();
            }
        }
    }
}
