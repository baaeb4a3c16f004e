using Renvetor.ELLETEC.Mobile.Core.Models;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing details of a Email/Phone number contact
    /// </summary>
    public class EmailContactModel : ModelBase
    {
        private bool _isSelected;
        /// <summary>
        /// Backing field for SingleSelection. Like IsSelected, its setter raises PropertyChanged on
        /// every set, whether or not the value changed.
        /// </summary>
        private bool _singleSelection;

        /// <summary>
        /// Contact Names
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Email Id for the Contact
        /// </summary>
        public string EmailId { get; set; }

        /// <summary>
        /// String variable to store combined string of Email and Phone number
        /// </summary>
        public List<string> EmailIdOrPhoneNumber { get; set; }

        /// <summary>
        /// String variable to store combined string of Email and Phone number
        /// </summary>
        public string EmailIdorPhoneNumberStr { get; set; }

        /// <summary>
        /// Gets or Sets the property value.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Gets or Sets the property value.
        /// </summary>
        private Microsoft.Maui.Graphics.Color _isValidEmail = (Microsoft.Maui.Graphics.Color)Microsoft.Maui.Controls.Application.Current.Resources["BlackColor"];

        /// <summary>
        /// Gets or Sets the property value.
        /// </summary>
        public Microsoft.Maui.Graphics.Color IsValidEmail
        {
            // Starts as the app's BlackColor resource, read when the instance is created.
            // Construction therefore throws if no Application is running or the key is missing
            // from its resources.
            get => _isValidEmail;
            set
            {
                _isValidEmail = value;
                RaisePropertyChanged(nameof(IsValidEmail));
            }
        }

        /// <summary>
        /// Gets or Sets the property value.
        /// </summary>
        public bool SingleSelection { get => _singleSelection; set { _singleSelection = value; RaisePropertyChanged(nameof(SingleSelection)); } }
    }
}
