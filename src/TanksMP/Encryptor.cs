/*
 * Converts strings to and from Base64 DES ciphertext, appending the device's unique identifier
 * before encryption and stripping it after decryption. The one-argument pair reads the key and an
 * on/off switch from the scene instance registered in Awake, so that Awake must have run first.
 * The pairs that take a key as an argument always encrypt. Every overload uses ECB mode with PKCS7
 * padding, so the same key and plaintext always give the same ciphertext.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

namespace TanksMP
{
    public class Encryptor : MonoBehaviour
    {

        private static Encryptor instance;

        /// <summary>
        /// When false, the one-argument Encrypt and Decrypt return their input unchanged; the
        /// overloads that take a key don't read it.
        /// </summary>
        public bool encrypt;
        /// <summary>
        /// Its UTF-8 bytes become the DES key, so it must encode to exactly 8 bytes; any other
        /// length makes setting the provider's Key throw.
        /// </summary>
        public string secret = "abcd1234";

        void Awake()
        {
            // Each new instance replaces the previous one, so the last component to wake supplies
            // the key and the switch.
            instance = this;
        }

        //use this function to get an instance of this class
        public static Encryptor GetInstance()
        {
            return instance;
        }

        #region Encription Method

        public static string Encrypt(string toEncrypt)
        {
            if (!instance.encrypt)
            {
                return toEncrypt;
            }
            // Because the identifier is part of the plaintext, the result decrypts back to the
            // original text only on the same device; elsewhere Decrypt finds no matching
            // identifier to strip and leaves it attached.
            toEncrypt += SystemInfo.deviceUniqueIdentifier; //to make each encrypted password unique for each user   
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(instance.secret);
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            byte[] resultArray = new byte[toEncryptArray.Length];

            DESCryptoServiceProvider desrgbProvider = new DESCryptoServiceProvider();
            desrgbProvider.Key = keyArray;
            desrgbProvider.Mode = CipherMode.ECB;
            desrgbProvider.Padding = PaddingMode.PKCS7;

            ICryptoTransform des_cTransform = desrgbProvider.CreateEncryptor();
            // PKCS7 pads up to whole 8-byte blocks and always adds at least one byte: 20 input
            // bytes become 24, 16 also become 24, and Base64 writes 24 bytes as 32 characters.
            resultArray = des_cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string Decrypt(string toDecrypt)
        {
            if (!instance.encrypt)
            {
                return toDecrypt;
            }
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(instance.secret);
            // Throws a FormatException if the input isn't valid Base64; a wrong key typically
            // fails in TransformFinalBlock with a padding error.
            byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

            byte[] resultArray = new byte[toDecryptArray.Length];
            DESCryptoServiceProvider desrgbProvider = new DESCryptoServiceProvider();
            desrgbProvider.Key = keyArray;
            desrgbProvider.Mode = CipherMode.ECB;
            desrgbProvider.Padding = PaddingMode.PKCS7;


            ICryptoTransform des_cTransform = desrgbProvider.CreateDecryptor();
            resultArray = des_cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            // Replace removes every occurrence of the identifier, including any that the caller's
            // own text contained.
            return UTF8Encoding.UTF8.GetString(resultArray, 0, resultArray.Length).Replace(SystemInfo.deviceUniqueIdentifier, string.Empty);
        }


        /// <summary>
        /// Works like the one-argument form, but the key is passed in and the encrypt switch is not
        /// checked.
        /// </summary>
        public static string Encrypt(string toEncrypt, string _secret)
        {
            toEncrypt += SystemInfo.deviceUniqueIdentifier; //to make each encrypted password unique for each user   
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(_secret);
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            byte[] resultArray = new byte[toEncryptArray.Length];

            DESCryptoServiceProvider desrgbProvider = new DESCryptoServiceProvider();
            desrgbProvider.Key = keyArray;
            desrgbProvider.Mode = CipherMode.ECB;
            desrgbProvider.Padding = PaddingMode.PKCS7;

            ICryptoTransform des_cTransform = desrgbProvider.CreateEncryptor();
            resultArray = des_cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string Decrypt(string toDecrypt, string _secret)
        {
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(_secret);
            byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

            byte[] resultArray = new byte[toDecryptArray.Length];
            DESCryptoServiceProvider desrgbProvider = new DESCryptoServiceProvider();
            desrgbProvider.Key = keyArray;
            desrgbProvider.Mode = CipherMode.ECB;
            desrgbProvider.Padding = PaddingMode.PKCS7;
            ICryptoTransform des_cTransform = desrgbProvider.CreateDecryptor();
            resultArray = des_cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            return UTF8Encoding.UTF8.GetString(resultArray, 0, resultArray.Length).Replace(SystemInfo.deviceUniqueIdentifier, string.Empty);
        }
        #endregion

        #region Encription Method


        public static string Encrypt(string toEncrypt, string _secret, int length)
        {
            toEncrypt += SystemInfo.deviceUniqueIdentifier; //to make each encrypted password unique for each user   
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(_secret);
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            byte[] resultArray = new byte[toEncryptArray.Length];

            DESCryptoServiceProvider desrgbProvider = new DESCryptoServiceProvider();
            desrgbProvider.Key = keyArray;
            desrgbProvider.Mode = CipherMode.ECB;
            desrgbProvider.Padding = PaddingMode.PKCS7;

            ICryptoTransform des_cTransform = desrgbProvider.CreateEncryptor();
            resultArray = des_cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            // Keeps only the first length Base64 characters; a length longer than the full string
            // makes Substring throw. A 24-byte ciphertext gives 32 characters.
            return Convert.ToBase64String(resultArray, 0, resultArray.Length).Substring(0, length);
        }

        public static string Decrypt(string toDecrypt, string _secret, int length)
        {

            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(_secret);
            byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

            byte[] resultArray = new byte[toDecryptArray.Length];
            DESCryptoServiceProvider desrgbProvider = new DESCryptoServiceProvider();
            desrgbProvider.Key = keyArray;
            desrgbProvider.Mode = CipherMode.ECB;
            desrgbProvider.Padding = PaddingMode.PKCS7;
            ICryptoTransform des_cTransform = desrgbProvider.CreateDecryptor();
            resultArray = des_cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            // The text is cut after the identifier is removed, so length counts characters of the
            // caller's own text, and a length longer than that text makes Substring throw.
            return UTF8Encoding.UTF8.GetString(resultArray, 0, resultArray.Length).Replace(SystemInfo.deviceUniqueIdentifier, string.Empty).Substring(0, length);
        }
        #endregion

    }
}
