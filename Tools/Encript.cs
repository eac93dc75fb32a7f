/*
 * Encrypts and decrypts strings with Triple DES. One pair of overloads uses the fixed Base64 key
 * and IV held in the two private properties and exchanges Base64 text. The other pair uses a fresh
 * random key and IV per encryption, returns raw ciphertext bytes, and passes the key and IV out to
 * the caller, who must supply them again to decrypt. Plaintext is encoded as UTF-8.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace ZALVIRIO.Tools
{
    public static class Encript
    {
        /// <summary>
        /// Shared by Encriptar(string) and Desencriptar(string), so changing this or StrIV makes
        /// previously produced strings undecryptable.
        /// </summary>
        private static string StrKey
        {
            get { return "pLZXqFfKxpLlwNteoCzv8g9CHNE/04i7"; }
        }
        private static string StrIV
        {
            get { return "6X5pBEP9Bj4="; }
        }
        /// <summary>
        /// Reverses Encriptar(string) using the provider's default CBC mode and PKCS7 padding.
        /// Input that is not Base64 throws FormatException, and ciphertext made with another key
        /// throws CryptographicException.
        /// </summary>
        public static string Desencriptar(string cadena)
        {
            byte[] InitVectorBytes = Convert.FromBase64String(StrIV);
            byte[] keyBytes = Convert.FromBase64String(StrKey);
            TripleDES cryptoService = new TripleDESCryptoServiceProvider();
            ICryptoTransform decryptor = cryptoService.CreateDecryptor(keyBytes, InitVectorBytes);
            MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cadena));
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
            // The true argument lets the reader detect a byte order mark. Without one it reads
            // UTF-8, which matches the encoder.
            StreamReader srDecrypt = new StreamReader(csDecrypt, true);
            return srDecrypt.ReadToEnd();


        }
        /// <summary>
        /// Key and IV must be exactly those output by Encriptar(string, out, out) for the same
        /// ciphertext.
        /// </summary>
        public static string Desencriptar(byte[] cadena, byte[] Key, byte[] IV)
        {
            TripleDES cryptoService = new TripleDESCryptoServiceProvider();
            ICryptoTransform decryptor = cryptoService.CreateDecryptor(Key, IV);
            MemoryStream msDecrypt = new MemoryStream(cadena);
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
            StreamReader srDecrypt = new StreamReader(csDecrypt, true);
            return srDecrypt.ReadToEnd();


        }

        public static string Encriptar(string cadena)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] baCadena = encoding.GetBytes(cadena);
            TripleDESCryptoServiceProvider cryptoService = new TripleDESCryptoServiceProvider();
            byte[] InitVectorBytes = Convert.FromBase64String(StrIV);
            byte[] keyBytes = Convert.FromBase64String(StrKey);
            ICryptoTransform encriptor = cryptoService.CreateEncryptor(keyBytes, InitVectorBytes);
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encriptor, CryptoStreamMode.Write);
            csEncrypt.Write(baCadena, 0, baCadena.Length);
            // This pads and writes the last block; without it ToArray would miss that block. For
            // example, a 5-byte input becomes 8 bytes, which is 12 Base64 characters.
            csEncrypt.FlushFinalBlock();
            return Convert.ToBase64String(msEncrypt.ToArray());
        }
        public static byte[]  Encriptar(string cadena, out byte[] Key, out byte[] IV)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] baCadena = encoding.GetBytes(cadena);
            TripleDESCryptoServiceProvider cryptoService = new TripleDESCryptoServiceProvider();
            // The provider creates a random key and IV, so each call yields different ones that
            // the caller must keep.
            IV = cryptoService.IV;
            Key = cryptoService.Key;
            ICryptoTransform encriptor = cryptoService.CreateEncryptor(Key, IV);
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encriptor, CryptoStreamMode.Write);
            csEncrypt.Write(baCadena, 0, baCadena.Length);
            csEncrypt.FlushFinalBlock();
            return msEncrypt.ToArray();
        }

    }
}
