/*
 * A contact row for a selectable list, built from a Contact_Mob record. It raises a change
 * notification when its checked state changes, sorts by display name, and exposes the name's first
 * character as Label. SetChecked copies a selection back to the matching entry in
 * Constants.UploadContacts, but the IsChecked setter never calls it, so callers must do that
 * themselves.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace dorlaLio
{
    public class ListItemValue : IComparable<ListItemValue>, INotifyPropertyChanged
    {
        /// <summary>
        /// The empty delegate lets the setter raise the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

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
        public int MobileCount { get; set; }
        public int EmailCount { get; set; }
        public string LastTime { get; set; }
        public string hasPhone { get; set; }
        public string hasEmail { get; set; }
        public string GroupId { get; set; }

        private bool _isSelected;
        public bool IsChecked {
            get
            {
                return _isSelected;
            }

            set
            {
                // Setting the same value again raises no notification.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }

        /// <summary>
        /// Only DisplayName, Mobile and the selection are copied; the other properties keep their
        /// defaults.
        /// </summary>
        public ListItemValue(Contact_Mob ContactRec)
        {
            DisplayName = ContactRec.DisplayName;
            Mobile = ContactRec.Mobile;
            IsChecked = ContactRec.IsSelect;
        }

        public void SetChecked(string DisplayName,string Mobile,bool IsSelect)
        {
            // Parameters shadow the properties, so matching uses the arguments. Only the first
            // entry with both the same name and the same mobile is updated; if there is no match,
            // nothing happens.
            Contact_Mob Uploadrecs = Constants.UploadContacts.Where(l => l.DisplayName == DisplayName && l.Mobile == Mobile).FirstOrDefault();
            if (Uploadrecs != null)
            {
                Uploadrecs.IsSelect = IsSelect;
            }
        }

        int IComparable<ListItemValue>.CompareTo(ListItemValue value)
        {
            // This uses a culture-sensitive comparison; a null value.DisplayName sorts first.
            return DisplayName.CompareTo(value.DisplayName);
        }

        public string Label
        {
            // Requires a non-empty DisplayName, so "Anna" gives "A".
            get { return DisplayName[0].ToString(); }
        }       

    }
}
