/*
 * Filters the shared Constants.UploadContacts list for contact screens and offers a titled
 * observable collection of ListItemValue items. Both static methods apply the same search. A null
 * or empty value returns the whole list, "Group" matches GroupId exactly, "Name" matches
 * DisplayName case-insensitively, and any other type matches the name or a mobile substring.
 * GetContactsData then fills each contact's Customer and Letter in place, while GetSortedData
 * drops repeated mobiles and sorts the rest.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace dorlaLio
{
    public class ListItemCollection : ObservableCollection<ListItemValue>
    {
        public ListItemCollection(string title)
        {
            Title = title;
        }


        public string Title { get; private set; }

        public string LongTitle { get { return Title; } }

        public static List<Contact_Mob> GetContactsData(string SearchType,string SearchValue)
        {
            if (SearchValue == null)
                SearchValue = "";

            List<Contact_Mob> ContactList;

            if (SearchValue == "")
            {
                // This is the shared list object itself, so the loop below changes
                // Constants.UploadContacts directly.
                ContactList = Constants.UploadContacts;
            }
            else
            {
                if (SearchType == "Group")
                {
                    ContactList = Constants.UploadContacts.Where(c => c.GroupId == SearchValue).ToList();
                }
                else if (SearchType == "Name")
                {
                    ContactList = Constants.UploadContacts.Where(c => c.DisplayName.ToLower().Contains(SearchValue.ToLower())).ToList();
                }
                else
                    ContactList = Constants.UploadContacts.Where(c => (c.DisplayName.ToLower().Contains(SearchValue.ToLower())) | (c.Mobile.Contains(SearchValue))).ToList();
            }
            // Contact_Mob is a class, so these assignments change the shared objects even when the
            // list was filtered into a new list.
            foreach (Contact_Mob contacts in ContactList)
            {
                contacts.Customer = new Contact()
                {
                    DisplayName = contacts.DisplayName,
                    Mobile = contacts.Mobile
                };
                if (contacts.DisplayName.Length > 0)
                    contacts.Letter = contacts.DisplayName.Substring(0, 1);
            }

            return ContactList;
        }
        public static List<ListItemValue> GetSortedData(string SearchType, string SearchValue)
        {
            if (SearchValue == null)
                SearchValue = "";
            List<ListItemValue> contact = new List<ListItemValue>();
            List<Contact_Mob> ContactList;

            if (SearchValue == "")
            {
                ContactList = Constants.UploadContacts;
            }
            else
            {
                if (SearchType == "Group")
                {
                    ContactList = Constants.UploadContacts.Where(c => c.GroupId == SearchValue).ToList();
                }
                else if (SearchType == "Name")
                {
                    ContactList = Constants.UploadContacts.Where(c => c.DisplayName.ToLower().Contains(SearchValue.ToLower())).ToList();
                }
                else
                    ContactList = Constants.UploadContacts.Where(c => (c.DisplayName.ToLower().Contains(SearchValue.ToLower())) | (c.Mobile.Contains(SearchValue))).ToList();

            }
            foreach (Contact_Mob ContactRec in ContactList)
            {
                // Keeps only the first contact seen for each mobile value, so two records with
                // mobile 555 give one item. The lookup scans every item added so far, so the cost
                // grows with the square of the count.
                ListItemValue sameMobile = contact.Where(l => l.Mobile == ContactRec.Mobile).FirstOrDefault();
                if (sameMobile == null)
                {
                    contact.Add(new ListItemValue(ContactRec));
                }

            }
            // Sorts with the default comparer, so the order comes from how ListItemValue compares
            // itself.
            contact.Sort();

            return contact;
        }
    }
}
