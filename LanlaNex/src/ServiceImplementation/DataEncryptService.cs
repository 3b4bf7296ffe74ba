using System;
using PCLCrypto;
using System.Text;
using LanlaNex.ServiceInterface;

namespace LanlaNex.ServiceImplementation
{
    public class DataEncryptService : IDataEncrypt
    {
        /// <summary>
        /// PKCS#1 v1.5 padding caps the UTF-8 card data at key bytes minus 11, so a 2048-bit key
        /// allows 245 bytes.
        /// </summary>
        public string encryptCardDetail(string rsakey, string cardData)
        {
            //1 Convert string to binary
            byte[] buffUtf8Msg = WinRTCrypto.CryptographicBuffer.ConvertStringToBinary(cardData, Encoding.UTF8);

            //2 Convert base64 public key string into bytes
            var publicKeyBytes = WinRTCrypto.CryptographicBuffer.DecodeFromBase64String(rsakey);

            //3 Import RSA public key
            var asym = PCLCrypto.WinRTCrypto.AsymmetricKeyAlgorithmProvider.OpenAlgorithm(PCLCrypto.AsymmetricAlgorithm.RsaPkcs1);

            // The key must be base64 of a DER X.509 SubjectPublicKeyInfo blob, or the import
            // throws.
            ICryptographicKey simPublicKey = asym.ImportPublicKey(publicKeyBytes, CryptographicPublicKeyBlobType.X509SubjectPublicKeyInfo);
            //4 Encrypted data.
            byte[] buffEncrypted = PCLCrypto.WinRTCrypto.CryptographicEngine.Encrypt(simPublicKey, buffUtf8Msg);

            //5 Encrypted Base64 string which you are passing in request
            var b64Encrypted = PCLCrypto.WinRTCrypto.CryptographicBuffer.EncodeToBase64String(buffEncrypted);

            return b64Encrypted;
        }
    }
}
