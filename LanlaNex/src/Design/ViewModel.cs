/*
 * Gives the view the two card-payment steps by passing them to injected services. The first
 * fetches the RSA public key for an order, and the second encrypts card data with that key.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using LanlaNex.ServiceInterface;

namespace LanlaNex.Design
{
    public class ViewModel : ViewModelBase
    {
        private readonly IDataEncrypt _IDataEncrypt;
        private readonly IRsaKey _IRSAkey;

        public ViewModel(IRsaKey IRsaKey, IDataEncrypt IDataEncrypt)
        {
            _IRSAkey = IRsaKey;
            _IDataEncrypt = IDataEncrypt;

        }

        /// <summary>
        /// The result is the raw response body, which must be a base64 public key for InitEncrypt
        /// to accept it.
        /// </summary>
        public async Task<string> InitAsyncRSAkey(string order_id, string access_code, string rsaKeyUri)
        {
            return await _IRSAkey.GetRsaSecretKeyAsync(order_id, access_code, rsaKeyUri);
        }

        public string InitEncrypt(string rsaKey, string cardData)
        {
            return _IDataEncrypt.encryptCardDetail(rsaKey, cardData);
        }
    }
}
