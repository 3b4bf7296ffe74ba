/*
 * Every public method builds a request body, either an anonymous object or a model, and sends it
 * through PostAsync along with the value to return on failure. TextAsync and ListAsync fix that
 * value to "" and to a new empty list. The constructor adds the credential headers once to the
 * shared HttpClient, so every call from one instance carries the same login. An instance made with
 * the parameterless constructor sends none.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using dorlaLio.Models;
using Newtonsoft.Json;

namespace dorlaLio
{
    /// <summary>
    /// The backend's HTTP client: one POST of a JSON body to a route under Constants.Url for each
    /// call, with the login's agent code, user name and password as headers. Text replies are
    /// handed back as they come (the pages strip JSON quotes themselves). On a failed call a list
    /// comes back empty, an object null and a string "".
    /// </summary>
    public class RestService
    {
        /// <summary>
        /// One client serves every call of this instance and holds its default headers, so the
        /// headers cannot differ from one call to the next.
        /// </summary>
        readonly HttpClient client = new HttpClient();

        public RestService()
        {
        }

        public RestService(string username, string password, string agentcode)
        {
            // A null credential is sent as an empty header value, so this constructor always adds
            // all three headers.
            client.DefaultRequestHeaders.Add("AgentCode", agentcode ?? "");
            client.DefaultRequestHeaders.Add("UserName", username ?? "");
            client.DefaultRequestHeaders.Add("Password", password ?? "");
        }

        /// <summary>
        /// Sends body as JSON to Constants.Url + route and turns the reply into T. It returns
        /// failed for a non-success status code and for any exception while sending, reading or
        /// parsing. A caller therefore cannot tell a server error from a dropped connection or from
        /// a reply that is not valid JSON for T.
        /// </summary>
        async Task<T> PostAsync<T>(string route, object body, T failed)
        {
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(Constants.Url + route, content);
                // The body of a failed reply is never read, so any error text from the server is
                // lost.
                if (!response.IsSuccessStatusCode)
                    return failed;
                string text = await response.Content.ReadAsStringAsync();
                if (typeof(T) == typeof(string))
                    return (T)(object)text;
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (Exception)
            {
                return failed;
            }
        }

        Task<string> TextAsync(string route, object body) => PostAsync(route, body, "");

        /// <summary>
        /// A new empty list is made for each call, so two failed calls never share one list.
        /// </summary>
        Task<List<T>> ListAsync<T>(string route, object body) => PostAsync(route, body, new List<T>());

        public Task<string> ValidateMobileAsync(string mobile, string isForgot) => TextAsync("ValidateMobile", new { mobile, isForgot });
        public Task<string> GetOTPAgencyAsync(string mobile) => TextAsync("GetOTPAgency", new { mobile });
        public Task<string> GetOTPForgotAgencyAsync(string mobile) => TextAsync("GetOTPForgotAgency", new { mobile });
        /// <summary>
        /// The body is an empty JSON object, so the login travels only in the headers; null comes
        /// back on any failure.
        /// </summary>
        public Task<User> IsLoginAsync() => PostAsync<User>("IsLogin", new { }, null);
        /// <summary>
        /// The server gets the argument under the name id, whatever the parameter is called. The
        /// same holds for the other single-id calls below.
        /// </summary>
        public Task<List<Country>> GetCountriesAsync(int agencyId) => ListAsync<Country>("GetCountries", new { id = agencyId });
        public Task<List<ContactCategories>> GetContactCategoriesAsync(int empId) => ListAsync<ContactCategories>("GetContactCategories", new { id = empId });
        public Task<string> GetContactCountAsync(int empId, string categories) => TextAsync("GetContactCount", new { id = empId, categories });
        public Task<List<SenderIDs>> GetSenderIdsAsync(int empId) => ListAsync<SenderIDs>("GetSenderIds", new { id = empId });
        public Task<string> GetSMSBalanceAsync(int agencyId) => TextAsync("GetSMSBalance", new { id = agencyId });
        public Task<string> GetVoiceBalanceAsync(int agencyId) => TextAsync("GetVoiceBalance", new { id = agencyId });
        public Task<string> GetUnicodeSMSAsync(string lang, string message) => TextAsync("GetUnicodeSMS", new { lang, message });

        public Task<string> SendSMSAsync(string type, string message, string senderID, DateTime schdate, DateTime schtime, string file, int Emp_ID, string mobilecol, string lang)
        {
            // All nine arguments go into one SMS_Data object, serialized with Newtonsoft's default
            // settings. The schedule date and time are sent as two separate date-time values and
            // are not combined here.
            return TextAsync("SendSMS", new SMS_Data { type = type, message = message, senderID = senderID, schdate = schdate, schtime = schtime, file = file, Emp_ID = Emp_ID, mobilecol = mobilecol, lang = lang });
        }

        /// <summary>A voice campaign travels as SMS_Data, the recorded file's path in senderID.</summary>
        public Task<string> SendVoiceAsync(string type, string message, string voiceFile, DateTime schdate, DateTime schtime, string file, int Emp_ID, string mobilecol)
        {
            // For voice the lang field is always sent empty.
            return TextAsync("SendVoice", new SMS_Data { type = type, message = message, senderID = voiceFile, schdate = schdate, schtime = schtime, file = file, Emp_ID = Emp_ID, mobilecol = mobilecol, lang = "" });
        }

        /// <summary>
        /// The FileMast is the whole request body; the reply is parsed back into a FileMast, or
        /// null on failure.
        /// </summary>
        public Task<FileMast> SaveVoiceAsync(FileMast file) => PostAsync<FileMast>("SaveVoice", file, null);
        public Task<FileMast> SaveExcelAsync(FileMast file) => PostAsync<FileMast>("SaveExcel", file, null);
        public Task<string> GetExcelCountAsync(int agencyId, string fileName) => TextAsync("GetExcelCount", new { id = agencyId, fileName });
        public Task<List<SMS_Campaign>> GetSMS_CampaignAsync(int empId) => ListAsync<SMS_Campaign>("GetSMS_Campaign", new { id = empId });
        public Task<string> DeleteOutBoxSMSAsync(int campaignId) => TextAsync("DeleteOutBoxSMS", new { id = campaignId });
        public Task<List<SMS_Campaign>> GetSMS_CampaignSentAsync(int agencyId) => ListAsync<SMS_Campaign>("GetSMS_CampaignSent", new { id = agencyId });
        public Task<List<SMS_Campaign>> GetSMS_CampaignMobilesAsync(int campaignId) => ListAsync<SMS_Campaign>("GetSMS_CampaignMobiles", new { id = campaignId });
        public Task<List<SMS_Templates>> GetSMSTemplatesAsync(int empId) => ListAsync<SMS_Templates>("GetSMSTemplates", new { id = empId });
        public Task<string> SaveSMSTemplateAsync(SMS_Templates template) => TextAsync("SaveSMSTemplate", template);
        public Task<PriceList> GetPriceListAsync(int userId) => PostAsync<PriceList>("GetPriceList", new { id = userId }, null);
        /// <summary>
        /// 0 is the failure value here, so a failed save and a server reply of 0 look alike to the
        /// caller.
        /// </summary>
        public Task<int> SavePayOrderAsync(Payment_Orders order) => PostAsync("SavePayOrder", order, 0);
        public Task<Payment_Orders> GetPayOrderAsync(int orderId) => PostAsync<Payment_Orders>("GetPayOrder", new { id = orderId }, null);
    }
}
