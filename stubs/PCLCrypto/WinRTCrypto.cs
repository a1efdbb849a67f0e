// Stand-in for PCLCrypto: the HMAC-SHA512 signing the app calls, handed on to System.Security.Cryptography.
using System;
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum MacAlgorithm
    {
        HmacSha512
    }

    public static class WinRTCrypto
    {
        public static class MacAlgorithmProvider
        {
            public static MacProvider OpenAlgorithm(MacAlgorithm algorithm)
            {
                // The algorithm argument is ignored and every key signs with HMAC-SHA512, where
                // PCLCrypto opens the MAC the argument names.
                return new MacProvider();
            }
        }

        public static class CryptographicEngine
        {
            public static byte[] Sign(CryptographicKey key, byte[] data)
            {
                return HMACSHA512.HashData(key.KeyMaterial, data);
            }
        }

        public static class CryptographicBuffer
        {
            public static string EncodeToBase64String(byte[] buffer)
            {
                return Convert.ToBase64String(buffer);
            }
        }
    }

    public class MacProvider
    {
        public CryptographicKey CreateKey(byte[] keyMaterial)
        {
            return new CryptographicKey(keyMaterial);
        }
    }

    public class CryptographicKey
    {
        internal CryptographicKey(byte[] keyMaterial)
        {
            KeyMaterial = keyMaterial;
        }

        internal byte[] KeyMaterial { get; }
    }
}
