// Stand-in for Chaos.NaCl (not served): the Ed25519/CryptoBytes members the verification logics call,
// handing on to BouncyCastle's RFC 8032 Ed25519. Expanded private key = seed (32) + public key (32).
using System;
using Rfc = Org.BouncyCastle.Math.EC.Rfc8032.Ed25519;

namespace Chaos.NaCl
{
    public static class Ed25519
    {
        public static void KeyPairFromSeed(out byte[] publicKey, out byte[] expandedPrivateKey, byte[] privateKeySeed)
        {
            publicKey = new byte[Rfc.PublicKeySize];
            Rfc.GeneratePublicKey(privateKeySeed, 0, publicKey, 0);
            expandedPrivateKey = new byte[64];
            Buffer.BlockCopy(privateKeySeed, 0, expandedPrivateKey, 0, 32);
            Buffer.BlockCopy(publicKey, 0, expandedPrivateKey, 32, 32);
        }

        public static byte[] Sign(byte[] message, byte[] expandedPrivateKey)
        {
            var signature = new byte[Rfc.SignatureSize];
            Rfc.Sign(expandedPrivateKey, 0, expandedPrivateKey, 32, message, 0, message.Length, signature, 0);
            return signature;
        }
    }

    public static class CryptoBytes
    {
        public static string ToBase64String(byte[] data) => Convert.ToBase64String(data);

        public static void Wipe(byte[] data) => Array.Clear(data, 0, data.Length);
    }
}
