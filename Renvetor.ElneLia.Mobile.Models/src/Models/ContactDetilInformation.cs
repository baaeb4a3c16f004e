using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing Contact Detail Information
    /// </summary>
    public class ContactDetilInformation
    {
        /// <summary>
        /// Category of the agent
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Partnership Agent or Team Name
        /// </summary>
        public string PartnershipName { get; set; }

        /// <summary>
        /// Name Privacy status for agent
        /// </summary>
        public bool NameVisibility { get; set; }

        /// <summary>
        /// Name visibility for logged in member
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        /// Name and Contact information for the participant
        /// </summary>
        public List<ContactInformation> ContactInformation { get; set; }

        /// <summary>
        /// property for Automation Id
        /// </summary>
        public string AutomationId { get; set; }
    }

    /// <summary>
    /// Name and Contact information for the participant
    /// </summary>
    public class ContactInformation
    {
        /// <summary>
        /// Member Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Phone Number
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Email ID
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// property for Automation id
        /// </summary>
        public string AutomationId { get; set; }
    }
}
