using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing the properties for Files Available for a particular file to download and send email 
    /// </summary>
    public class Documents
    {
        /// <summary>
        /// Name of the File
        /// </summary>
        public string DocumentName { get; set; }

        /// <summary>
        /// Date and time file was uploaded
        /// </summary>
        public string UploadedDateTime { get; set; }

        /// <summary>
        /// URL for the uploaded file
        /// </summary>
        [JsonPropertyName("DocumentURL")]
        public string DocumentUrl { get; set; }

        /// <summary>
        /// Version of the file
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Viewable by members
        /// </summary>
        public string ViewableBy { get; set; }

        /// <summary>
        /// Determines the file is new or existing
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        ///AutomationId of the document.
        /// </summary>
        public string AutomationId { get; set; }
    }
}
