using System;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Model containing File Messages Information
    /// </summary>
    public class FileMessages
    {
        /// <summary>
        /// Recipient First Name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Recipient Last Name
        /// </summary>
        public string SecondName { get; set; }

        /// <summary>
        /// String containing first letter of both Fname and SName concatenated.
        /// </summary>
        public string FNAndSN { get { return ((string.IsNullOrEmpty(FirstName) ? string.Empty : FirstName[0].ToString().ToUpper()) + (string.IsNullOrEmpty(SecondName) ? string.Empty : SecondName[0].ToString().ToUpper())).ToString(); } }

        /// <summary>
        /// Most recent message in conversation.
        /// </summary>
        public string LastMessage { get; set; }

        /// <summary>
        /// Conversation ID attached to the Message object
        /// </summary>
        public string ConversationId { get; set; }

        /// <summary>
        /// Recipients email address.
        /// </summary>
        public string RecipientEmail { get; set; }

        /// <summary>
        /// Recipients name.
        /// </summary>
        public string RecipientName { get; set; }

        /// <summary>
        /// Indicates whether the recipient is already read the message or not.
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        /// Indicates whether the recipient is active(On App) or not.
        /// </summary>
        public bool IsContactActive { get; set; }

        /// <summary>
        /// Property containing the last message send or received date-time
        /// </summary>
        public DateTime MessageDateTime { get; set; }
    }
}
