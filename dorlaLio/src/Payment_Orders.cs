/*
 * Holds one payment order. It has the order id, agency id, date and amount, then payment status
 * fields such as tracking id, bank reference, status code and message. It also has billing contact
 * and offer details and the SMS, voice and email credit counts.
 */
using System;

namespace dorlaLio
{
    public class Payment_Orders
    {
        public int order_Id {get; set;}
        public Int32 Agency_ID {get; set;}
        public DateTime order_date {get; set;}
        public decimal order_amount {get; set;}
        public string tracking_id {get; set;}
        public string bank_ref_no {get; set;}
        public string order_status {get; set;}
        public string failure_message {get; set;}
        public string payment_mode {get; set;}
        public string card_name {get; set;}
        public string status_code {get; set;}
        public string status_message {get; set;}
        public string currency {get; set;}
        public decimal amount {get; set;}
        public string billing_tel {get; set;}
        public string billing_email {get; set;}
        /// <summary>
        /// trans_date is kept as a string, while order_date is a DateTime.
        /// </summary>
        public string trans_date {get; set;}
        public string offer_type {get; set;}
        public string offer_code {get; set;}
        public string discount_value {get; set;}
        public string User_Host {get; set;}
        public string result {get; set;}
        public string result_status { get; set; }
        public Int32 sms_credits { get; set; }
        public Int32 voice_credits { get; set; }
        public Int32 email_credits { get; set; }
    }
}
