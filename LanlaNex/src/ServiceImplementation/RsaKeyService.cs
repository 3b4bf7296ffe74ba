/*
 * Fetches the RSA public key by POSTing order_id and access_code as a URL-encoded form to the
 * given address. It returns the response body as text.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using LanlaNex.ServiceInterface;


namespace LanlaNex.ServiceImplementation
{
    public class RsaKeyService : IRsaKey
    {
        public async Task<string> GetRsaSecretKeyAsync(string order_id, string access_code, string rsaKeyUri)
        {
            using (var client = new HttpClient())
            {
                var values = new[]
                {
                    new KeyValuePair<string, string>("order_id", order_id),
                    new KeyValuePair<string, string>("access_code", access_code)
                };

                var content = new FormUrlEncodedContent(values);

                var response = await client.PostAsync(rsaKeyUri, content);

                // A non-success HTTP status throws HttpRequestException, so an error body is never
                // returned as a key.
                response.EnsureSuccessStatusCode();

                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
