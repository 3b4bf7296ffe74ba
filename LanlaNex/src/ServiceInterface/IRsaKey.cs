/*
 * Contract for fetching an order's RSA public key asynchronously from an address.
 */
using System.Threading.Tasks;

namespace LanlaNex.ServiceInterface
{
    public interface IRsaKey
    {
        Task<string> GetRsaSecretKeyAsync(string order_id, string access_code, string rsaKeyUri);
    }
}
