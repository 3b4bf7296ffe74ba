/*
 * A thin layer between the pages and RestService: every method returns RestService's task
 * directly, without awaiting, caching or catching anything. Results and failure values are
 * therefore exactly RestService's: "" for text, an empty list, null for an object and 0 for a pay
 * order id. The RestService passed to the constructor fixes which login every call carries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using dorlaLio.Models;

namespace dorlaLio
{
    /// <summary>
    /// What the pages call on App.TodoManager; each call is handed on to the RestService.
    /// </summary>
    public class TodoItemManager
    {
        readonly RestService restService;

        public TodoItemManager(RestService service)
        {
            // The service is not checked here; a null only shows up as a NullReferenceException
            // when a method is first called.
            restService = service;
        }

        /// <summary>
        /// isForgot is passed on as a string, not a bool, and reaches the server under that name.
        /// </summary>
        public Task<string> ValidateMobileAsync(string mobile, string isForgot) => restService.ValidateMobileAsync(mobile, isForgot);
        public Task<string> GetOTPAgencyAsync(string mobile) => restService.GetOTPAgencyAsync(mobile);
        public Task<string> GetOTPForgotAgencyAsync(string mobile) => restService.GetOTPForgotAgencyAsync(mobile);
        /// <summary>
        /// Null means either that the login in the headers was refused or that the call failed; the
        /// two cannot be told apart.
        /// </summary>
        public Task<User> IsLoginAsync() => restService.IsLoginAsync();
        public Task<List<Country>> GetCountriesAsync(int agencyId) => restService.GetCountriesAsync(agencyId);
        public Task<List<ContactCategories>> GetContactCategoriesAsync(int empId) => restService.GetContactCategoriesAsync(empId);
        public Task<string> GetContactCountAsync(int empId, string categories) => restService.GetContactCountAsync(empId, categories);
        public Task<List<SenderIDs>> GetSenderIdsAsync(int empId) => restService.GetSenderIdsAsync(empId);
        public Task<string> GetSMSBalanceAsync(int agencyId) => restService.GetSMSBalanceAsync(agencyId);
        public Task<string> GetVoiceBalanceAsync(int agencyId) => restService.GetVoiceBalanceAsync(agencyId);
        public Task<string> GetUnicodeSMSAsync(string lang, string message) => restService.GetUnicodeSMSAsync(lang, message);

        public Task<string> SendSMSAsync(string type, string message, string senderID, DateTime schdate, DateTime schtime, string file, int Emp_ID, string mobilecol, string lang)
        {
            // The schedule date and time travel as two DateTime arguments, and nothing on this
            // path combines or checks them.
            return restService.SendSMSAsync(type, message, senderID, schdate, schtime, file, Emp_ID, mobilecol, lang);
        }

        public Task<string> SendVoiceAsync(string type, string message, string voiceFile, DateTime schdate, DateTime schtime, string file, int Emp_ID, string mobilecol)
        {
            // voiceFile is passed in the third place, where RestService puts it into the senderID
            // field of the request.
            return restService.SendVoiceAsync(type, message, voiceFile, schdate, schtime, file, Emp_ID, mobilecol);
        }

        public Task<FileMast> SaveVoiceAsync(FileMast file) => restService.SaveVoiceAsync(file);
        public Task<FileMast> SaveExcelAsync(FileMast file) => restService.SaveExcelAsync(file);
        public Task<string> GetExcelCountAsync(int agencyId, string fileName) => restService.GetExcelCountAsync(agencyId, fileName);
        public Task<List<SMS_Campaign>> GetSMS_CampaignAsync(int empId) => restService.GetSMS_CampaignAsync(empId);
        public Task<string> DeleteOutBoxSMSAsync(int campaignId) => restService.DeleteOutBoxSMSAsync(campaignId);
        public Task<List<SMS_Campaign>> GetSMS_CampaignSentAsync(int agencyId) => restService.GetSMS_CampaignSentAsync(agencyId);
        public Task<List<SMS_Campaign>> GetSMS_CampaignMobilesAsync(int campaignId) => restService.GetSMS_CampaignMobilesAsync(campaignId);
        public Task<List<SMS_Templates>> GetSMSTemplatesAsync(int empId) => restService.GetSMSTemplatesAsync(empId);
        /// <summary>
        /// Yields the server's reply text unchanged, or "" on failure.
        /// </summary>
        public Task<string> SaveSMSTemplateAsync(SMS_Templates template) => restService.SaveSMSTemplateAsync(template);
        public Task<PriceList> GetPriceListAsync(int userId) => restService.GetPriceListAsync(userId);
        /// <summary>
        /// A result of 0 means no order id came back.
        /// </summary>
        public Task<int> SavePayOrderAsync(Payment_Orders order) => restService.SavePayOrderAsync(order);
        public Task<Payment_Orders> GetPayOrderAsync(int orderId) => restService.GetPayOrderAsync(orderId);
    }
}
