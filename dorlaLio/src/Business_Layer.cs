namespace dorlaLio
{
    using SQLite;
    using System;
    using Plugin.Connectivity;
    using Acr.UserDialogs;
    using System.Net.Http;
    using Newtonsoft.Json;

    /// <summary>
    /// Fields are grouped by their number: LabelN, LabelN_Type and LabelN_Upload share the same N
    /// from 1 to 12, so adding a thirteenth slot means adding all three properties.
    /// </summary>
    public class Contacts
    {
        public int Emp_ID { get; set; }
        public string delImages { get; set; }

        /// <summary>
        /// Id carries no AutoIncrement, so the caller must supply it, and inserting a second row
        /// with the same Id into this table breaks the key's uniqueness.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public int Category_Id { get; set; }
        public string Label1 { get; set; }
        public string Label2 { get; set; }
        public string Label3 { get; set; }
        public string Label4 { get; set; }
        public string Label5 { get; set; }
        public string Label6 { get; set; }
        public string Label7 { get; set; }
        public string Label8 { get; set; }
        public string Label9 { get; set; }
        public string Label10 { get; set; }
        public string Label11 { get; set; }
        public string Label12 { get; set; }

        public string Label1_Type { get; set; }
        public string Label2_Type { get; set; }
        public string Label3_Type { get; set; }
        public string Label4_Type { get; set; }
        public string Label5_Type { get; set; }
        public string Label6_Type { get; set; }
        public string Label7_Type { get; set; }
        public string Label8_Type { get; set; }
        public string Label9_Type { get; set; }
        public string Label10_Type { get; set; }
        public string Label11_Type { get; set; }
        public string Label12_Type { get; set; }

        public bool Label1_Upload { get; set; }
        public bool Label2_Upload { get; set; }
        public bool Label3_Upload { get; set; }
        public bool Label4_Upload { get; set; }
        public bool Label5_Upload { get; set; }
        public bool Label6_Upload { get; set; }
        public bool Label7_Upload { get; set; }
        public bool Label8_Upload { get; set; }
        public bool Label9_Upload { get; set; }
        public bool Label10_Upload { get; set; }
        public bool Label11_Upload { get; set; }
        public bool Label12_Upload { get; set; }


        /// <summary>
        /// The result text is kept on the record beside the status flags that follow.
        /// </summary>
        public string reslt { get; set; }
        public DateTime EntryDate { get; set; }
        public DateTime ModifyDate { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsUpload { get; set; }
    }
    public class SMS_Data
    {
        public string type { get; set; }
        public string message { get; set; }
        public string senderID { get; set; }
        /// <summary>
        /// The date and the time of a scheduled send are held as two separate DateTime values.
        /// </summary>
        public DateTime schdate { get; set; }
        public DateTime schtime { get; set; }
        public string file { get; set; }

        public int Emp_ID { get; set; }
        public string mobilecol { get; set; }
        public string lang { get; set; }
        public string result { get; set; }
        public string resultTitle { get; set; }
    }
    public class TodoItem
    {
        public TodoItem()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public String Name { get; set; }
        public String Notes { get; set; }
        public bool Done { get; set; }
    }

    public class User
    {
        /// <summary>
        /// Agency_ID is the key, so the table holds at most one User row per agency.
        /// </summary>
        [PrimaryKey]
        public int Agency_ID { get; set; }
        public string Agency_Name { get; set; }
        public string Agency_Code { get; set; }
        public string Address { get; set; }

        public string AlternateContacts { get; set; }
        public string Categories { get; set; }
        public string Category_ids { get; set; }
        public string Device_Type { get; set; }
        public string Emp_code { get; set; }
        public int Emp_ID { get; set; }

        public string MobileNumber { get; set; }
        public string email_ID { get; set; }
        public string Status { get; set; }
        public string Password { get; set; }
        public string ACode { get; set; }
        public string ECode { get; set; } 
        public bool IsLogin { get; set; }

        // Extra
        public int User_ID { get; set; }
    }

    public class Defaults
    {
        /// <summary>
        /// ID is set by the caller, as with the other keys that carry no AutoIncrement.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }
        public string InvitationType { get; set; }
        public string ContactsType { get; set; }
    }
}
