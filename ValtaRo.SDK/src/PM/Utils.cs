using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace PM.Utils
{
    public static class PMSecurityUtils
    {
        /// <summary>
        /// Checks an RSA PKCS#1 SHA-256 signature against a base64 public key (SubjectPublicKeyInfo);
        /// false when the key does not load.
        /// </summary>
        public static bool VerifyRSADataWithSHA256(byte[] data, byte[] signature, string publicKey)
        {
            try
            {
                using (var rsa = RSA.Create())
                {
                    int bytesRead;
                    rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out bytesRead);
                    return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                }
            }
            catch (FormatException)
            {
                return false;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }
    }

    public static class PMUtils
    {
        private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public static string RandomString(int length)
        {
            return RandomNumberGenerator.GetString(Characters, length);
        }
    }

    /// <summary>
    /// The purchase-validation server's public keys, by config id (PM_IAP_VER_ID).
    /// </summary>
    public static class StoreKitSecrets
    {
        public static readonly Dictionary<string, string> PubKeys = new Dictionary<string, string>();
    }
}
