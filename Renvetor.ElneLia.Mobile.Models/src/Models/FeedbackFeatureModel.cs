using Renvetor.ELLETEC.Mobile.Core.Models;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Model containing Feedback Feature Information
    /// </summary>
    public class FeedbackFeatureModel : ModelBase
    {
        /// <summary>
        /// Feature Type Master ID
        /// </summary>
        public string FeatureTypeMasterId { get; set; }

        /// <summary>
        /// Feature Type Name
        /// </summary>
        public string FeatureTypeName { get; set; }
    }
}
