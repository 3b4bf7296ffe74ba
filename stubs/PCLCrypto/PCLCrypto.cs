// Stand-in for the PCLCrypto library (not served by any registry here): only the members that
// LanlaNex's DataEncryptService calls. The work is handed on to System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PCLCrypto
{
    public enum AsymmetricAlgorithm { RsaPkcs1 }

    public enum CryptographicPublicKeyBlobType { X509SubjectPublicKeyInfo }

    public interface ICryptographicKey
    {
    }

    public static class WinRTCrypto
    {
        public static readonly CryptographicBufferProvider CryptographicBuffer = new CryptographicBufferProvider();
        public static readonly AsymmetricKeyAlgorithmProviderFactory AsymmetricKeyAlgorithmProvider = new AsymmetricKeyAlgorithmProviderFactory();
        public static readonly CryptographicEngineProvider CryptographicEngine = new CryptographicEngineProvider();
    }

    public class CryptographicBufferProvider
    {
        public byte[] ConvertStringToBinary(string value, Encoding encoding) => encoding.GetBytes(value);

        public byte[] DecodeFromBase64String(string value) => Convert.FromBase64String(value);

        public string EncodeToBase64String(byte[] buffer) => Convert.ToBase64String(buffer);
    }

    public class AsymmetricKeyAlgorithmProviderFactory
    {
        public AsymmetricKeyAlgorithmProvider OpenAlgorithm(AsymmetricAlgorithm algorithm) => new AsymmetricKeyAlgorithmProvider(algorithm);
    }

    public class AsymmetricKeyAlgorithmProvider
    {
        public AsymmetricAlgorithm Algorithm { get; }

        public AsymmetricKeyAlgorithmProvider(AsymmetricAlgorithm algorithm)
        {
            Algorithm = algorithm;
        }

        /// <summary>Imports a DER SubjectPublicKeyInfo; anything else throws CryptographicException.</summary>
        public ICryptographicKey ImportPublicKey(byte[] keyBlob, CryptographicPublicKeyBlobType blobType)
        {
            // blobType is not read: the bytes are always parsed as an RSA SubjectPublicKeyInfo,
            // whereas PCLCrypto picks its parser by the blob type given.
            var rsa = RSA.Create();
            rsa.ImportSubjectPublicKeyInfo(keyBlob, out int read);
            if (read != keyBlob.Length)
                throw new CryptographicException("Trailing data after the SubjectPublicKeyInfo.");
            return new RsaKey(rsa);
        }
    }

    public class CryptographicEngineProvider
    {
        public byte[] Encrypt(ICryptographicKey key, byte[] data) => ((RsaKey)key).Rsa.Encrypt(data, RSAEncryptionPadding.Pkcs1);
    }

    internal class RsaKey : ICryptographicKey
    {
        public RSA Rsa { get; }

        public RsaKey(RSA rsa)
        {
            Rsa = rsa;
        }
    }
}
