/*
 * Represents a contact to invite, with a name, number, email and lists of other emails and phone
 * numbers. Setting any property except Id raises PropertyChanged.
 */
using System.Collections.Generic;

using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class InviteContact : INotifyPropertyChanged
    {
        /// <summary>
        /// Id has no change notification.
        /// </summary>
        public string Id { get; set; }
        private string _name;
        public string Name 
        { 
            get
            {
                return _name;
            }
            set
			{
                _name = value;
                NotifyPropertyChanged();
			}
        }
        private string _contactNumber;
        public string ContactNumber
        {
            get
            {
                return _contactNumber;
            }
            set
            {
                _contactNumber = value;
                NotifyPropertyChanged();
            }
        }
        private string _email;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Notification fires only when the list itself is replaced. Adding or removing items in
        /// place raises nothing.
        /// </summary>
        private List<string> _listofemails;
        public List<string> ListofEmails
        {
            get
            {
                return _listofemails;
            }
            set
            {
                _listofemails = value;
                NotifyPropertyChanged();
            }
        }
        private List<string> _listofphonenumbers;
        public List<string> ListofPhoneNumbers
        {
            get
            {
                return _listofphonenumbers;
            }
            set
            {
                _listofphonenumbers = value;
                NotifyPropertyChanged();
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling setter's name, so the Name setter raises "Name".
        /// Each setter raises even when the new value equals the old one, and nothing happens while
        /// no handler is attached.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
