/*
 * Contact_Mob holds one contact's names, email and mobile fields, their counts and selection
 * flags, and Contact is a smaller name-plus-mobile copy of that record.
 */
using System;

namespace dorlaLio
{
    public class Contact_Mob
    {
        public string Id { get; set; }
        public string RowContactId { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string EmailTypes { get; set; }
        public string Mobile { get; set; }
        public string MobileTypes { get; set; }
        public Int32 MobileCount { get; set; }
        public Int32 EmailCount { get; set; }
        public string LastTime { get; set; }
        public string hasPhone { get; set; }
        public string hasEmail { get; set; }
        public string GroupId { get; set; }
        public bool IsSelect { get; set; }
        public bool IsInvalid { get; set; }
        /// <summary>
        /// Filled by ListItemCollection.GetContactsData with a new Contact that copies this
        /// record's DisplayName and Mobile.
        /// </summary>
        public Contact Customer { get; set; }
        /// <summary>
        /// Set by GetContactsData to the first character of DisplayName, and left unset when
        /// DisplayName is empty.
        /// </summary>
        public string Letter { get; set; }
    }
    public class Contact
    {
        public string DisplayName { get; set; }
        public string Mobile { get; set; }
    }
}
