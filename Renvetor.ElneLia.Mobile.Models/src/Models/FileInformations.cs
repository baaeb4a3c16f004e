using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing the properties details about a particuclar file downooaded by logged in user all the imformation required will be binded to the UI.
    /// </summary>
    public class FileDetail : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for SharedBy, the only property in this class that raises PropertyChanged.
        /// Changing any other property after the object is bound won't update the view. A property
        /// that must change live needs a notifying setter like SharedBy's.
        /// </summary>
        private string _sharedBy;

        /// <summary>
        /// Order Status
        /// </summary>
        public string OrdStatus { get; set; }

        /// <summary>
        /// Sample File Card
        /// </summary>
        public bool SampleFileCard { get; set; }

        /// <summary>
        /// The Property address that is included in FileDetail Model.
        /// </summary>
        public Address PropertyAddress { get; set; }

        /// <summary>
        /// Order start date 
        /// </summary>
        public string OpenDate { get; set; }

        /// <summary>
        /// Order Closed date
        /// </summary>
        public string ClosedDate { get; set; }

        /// <summary>
        /// Estimated Closing date
        /// </summary>
        public string EstClosingDate { get; set; }

        /// <summary>
        /// SalesPrice for the file
        /// </summary>
        public string SalesPrice { get; set; }

        /// <summary>
        /// Closing Location details
        /// </summary>
        public ClosingLocation ClosingLocation { get; set; }

        /// <summary>
        /// The Office Phone Number of the associated HomeOffice of the order.
        /// </summary>
        public string OfficePhone { get; set; }

        /// <summary>
        /// The Office email Id of the associated HomeOffice of the order.
        /// </summary>
        public string OfficeEmail { get; set; }

        /// <summary>
        /// The Order executing depending upon the logged in updated in the settings or default from adfs or okta login.
        /// </summary>
        public string FileNumber { get; set; }

        /// <summary>
        /// The Company which opens and holding the order.
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Files available for each files and appears in document page for users to download and share emails.
        /// </summary>
        [JsonPropertyName("Documents")]
        public List<Documents> FileDocumentInfo { get; set; }

        /// <summary>
        /// property displaying service type
        /// </summary>
        public string ServiceType { get; set; }

        /// <summary>
        /// Property to display requestor type description
        /// </summary>
        public string RequestorTypeValue { get; set; }

        /// <summary>
        /// Property Changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property to notify changes
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Protected and virtual so a derived model can intercept notifications. The
            // null-conditional call makes raising with no subscribers a no-op.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Property displaying shared by
        /// </summary>
        public string SharedBy
        {
            get { return _sharedBy; }
            set
            {
                _sharedBy = value;
                // Raised even when the value is unchanged. nameof keeps the event argument in step
                // if the property is renamed.
                this.OnPropertyChanged(nameof(SharedBy));
            }
        }

        /// <summary>
        /// Property holding the Team Invitation ID
        /// </summary>
        public string InvitationId { get; set; }
    }

    /// <summary>
    /// Closing Location details
    /// </summary>
    public class ClosingLocation
    {
        /// <summary>
        /// Address1
        /// </summary>
        public string Address1 { get; set; }
        /// <summary>
        /// City
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// State
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// Zip
        /// </summary>
        public string Zip { get; set; }
    }

}
