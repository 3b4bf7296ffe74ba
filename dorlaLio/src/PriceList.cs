/*
 * Holds one price list row: values per SMS, voice and email credit, with a category, country code
 * and currency.
 */
namespace dorlaLio
{
    public class PriceList
    {
        public int PriceList_Id { get; set; }
        public string Category { get; set; }
        public decimal SMS_Credit_Val { get; set; }
        public decimal Voice_Credit_Val { get; set; }
        public decimal Email_Credit_Val { get; set; }
        public string CountryCode { get; set; }
        public string Currency { get; set; }
    }
}
