/*
 * Data shapes for contacts shown in grouped lists. GroupedModel is an observable collection of
 * ContactModel items that also carries a long and a short name. ContactModel holds the same
 * contact fields as Contact_Mob, without the selection, customer and letter fields.
 */
using System;
using System.Collections.ObjectModel;

namespace dorlaLio
{
    public class GroupedModel : ObservableCollection<ContactModel>
    {

        public string LongName { get; set; }

        public string ShortName { get; set; }
    }
    public class ContactModel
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
    }
}
