using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Model containing Dynamic Popup Information
    /// </summary>
    public class DynamicPopup
    {
        /// <summary> 
        /// Gets or Sets Show Dynamic Popup Flag
        /// </summary>
        public bool ShowDynamicPopup { get; set; }

        /// <summary>
        /// Model containing Dynamic Popup data.
        /// </summary>
        public List<DynamicPopupData> DynamicPopupData { get; set; }

        /// <summary>
        /// Gets or Sets Dynamic Popup Json Guide data
        /// </summary>
        public string DynamicPopupJsonGuide { get; set; }
    }

    /// <summary>
    /// Model containing Dynamic Popup Information
    /// </summary>
    public class DynamicPopupData
    {
        /// <summary> 
        /// Gets or Sets DynamicPopupData collection
        /// </summary>
        public int DynamicPopupId { get; set; }

        /// <summary> 
        /// Gets or Sets HeaderTitle
        /// </summary>
        public string HeaderTitle { get; set; }

        /// <summary> 
        /// Gets or Sets SubHeaderTitle
        /// </summary>
        public string SubHeaderTitle { get; set; }

        /// <summary> 
        /// Gets or Sets BodyContent
        /// </summary>
        public string BodyContent { get; set; }

        /// <summary> 
        /// Gets or Sets ButtonText
        /// </summary>
        public string ButtonText { get; set; }

        /// <summary>
        /// Gets or Sets EffectiveVersions
        /// </summary>
        public string EffectiveVersions { get; set; }

        /// <summary>
        /// Gets or Sets PopupOccurenceIntervalInHr
        /// </summary>
        public int PopupOccurenceIntervalInHr { get; set; }

        /// <summary>
        /// Gets or Sets PopupPageLocation
        /// </summary>
        public string PopupPageLocation { get; set; }

        /// <summary>
        /// Gets or Sets MobileOS
        /// </summary>
        public string MobileOS { get; set; }

        /// <summary>
        /// Gets or Sets SpecificUserId
        /// </summary>
        public string SpecificUserId { get; set; }


    }
}
