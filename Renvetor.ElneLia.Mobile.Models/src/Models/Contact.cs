using Renvetor.ELLETEC.Mobile.Core.Models;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing the Contact Details.
    /// </summary>
    public class Contact : ModelBase
    {
        /// <summary>
        /// Backing field for IsSelected. Only IsSelected raises PropertyChanged, so changes to
        /// Name, Emails, PhoneNumbers or Contacttype after binding don't reach the view.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// Name of the contact
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Emails of the contacts
        /// </summary>
        public string[] Emails { get; set; }
        /// <summary>
        /// Phone Numbers of the contacts.
        /// </summary>
        public string[] PhoneNumbers { get; set; }
        /// <summary>
        /// Contact type whether its android(1), device(2),google(3)
        /// </summary>
        public int Contacttype { get; set; }
        /// <summary>
        /// Gets or Sets the property value.
        /// </summary>
        public bool IsSelected { get => _isSelected; set { _isSelected = value; RaisePropertyChanged(nameof(IsSelected)); } }
    }
}
