/*
 * Checks the payment key and encryption calls on MainViewModel. InitAsyncRSAkey must post the form
 * "order_id=...&access_code=..." to the URL it is given and return the response body, and it must
 * throw HttpRequestException on an error status. InitEncrypt must take a base64
 * SubjectPublicKeyInfo key and produce base64 ciphertext that the matching private key decrypts
 * with PKCS#1 v1.5 padding. Gateway serves a single request on a loopback port and reports the
 * posted body through its Form task.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using LanlaNex.Design;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanlaNex.Tests
{
    public class PaymentEncryptionTests
    {
        /// <summary>Answers one POST on a loopback port: the key when the form is right, else the status given.</summary>
        static (string Url, Task<string> Form) Gateway(HttpStatusCode status, string key)
        {
            // Binding to port 0 makes the system pick a free port, which is then released so that
            // the HttpListener prefix can name that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/getRSAKey/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var form = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Any body other than the expected form gets 400, so a wrong form also surfaces as
                // a failed call.
                bool right = body == "order_id=42&access_code=AV01";
                context.Response.StatusCode = right ? (int)status : 400;
                var bytes = Encoding.UTF8.GetBytes(key);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                // The listener stops after the first request, so each Gateway answers exactly one
                // POST.
                listener.Stop();
                return body;
            });
            return (url, form);
        }

        [Fact]
        public async Task InitAsyncRSAkey_PostsOrderAndAccessCode_AndReturnsTheKey()
        {
            var gateway = Gateway(HttpStatusCode.OK, "MIIBIjAN");
            string key = await new ViewListener().MainViewModel.InitAsyncRSAkey("42", "AV01", gateway.Url);
            Assert.Equal("order_id=42&access_code=AV01", await gateway.Form);
            Assert.Equal("MIIBIjAN", key);
        }

        [Fact]
        public async Task InitAsyncRSAkey_ThrowsOnAnErrorStatus()
        {
            var gateway = Gateway(HttpStatusCode.InternalServerError, "error page");
            // A 500 with a body must throw rather than hand back "error page" as a key.
            await Assert.ThrowsAsync<HttpRequestException>(() => new ViewListener().MainViewModel.InitAsyncRSAkey("42", "AV01", gateway.Url));
        }

        [Fact]
        public void InitEncrypt_GivesDataThatThePrivateKeyDecrypts()
        {
            using var rsa = RSA.Create(2048);
            // A null value adds nothing to the data, as the expected plaintext
            // "amount=20.00&currency=INR&" shows.
            string data = UtilityService.AddToPostParams("amount", "20.00") + UtilityService.AddToPostParams("currency", "INR") + UtilityService.AddToPostParams("offer", null);
            string encrypted = new ViewListener().MainViewModel.InitEncrypt(Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo()), data);
            string plain = Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(encrypted), RSAEncryptionPadding.Pkcs1));
            Assert.Equal("amount=20.00&currency=INR&", plain);
        }

        [Fact]
        public void InitEncrypt_RefusesAKeyThatIsNotBase64SubjectPublicKeyInfo()
        {
            using var rsa = RSA.Create(2048);
            var model = new ViewListener().MainViewModel;
            Assert.ThrowsAny<FormatException>(() => model.InitEncrypt("not a key", "amount=1&"));
            // ExportRSAPublicKey writes the PKCS#1 RSAPublicKey form, not SubjectPublicKeyInfo, so
            // it must be refused; ThrowsAny also accepts derived exception types.
            Assert.ThrowsAny<CryptographicException>(() => model.InitEncrypt(Convert.ToBase64String(rsa.ExportRSAPublicKey()), "amount=1&"));
        }
    }
}
