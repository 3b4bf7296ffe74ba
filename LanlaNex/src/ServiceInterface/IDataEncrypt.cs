/*
 * Contract for encrypting card text with a base64 RSA public key.
 */
namespace LanlaNex.ServiceInterface
{
    public interface IDataEncrypt
    {
        string encryptCardDetail(string rsaKey, string cardData);
    }
}
