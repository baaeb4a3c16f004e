namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing Sub header label and its value
    /// </summary>
    public class SubHeaderValueMapping
    {
        /// <summary>
        /// Value of SubHeaderLabel
        /// </summary>
        public string SubHeaderLabel { get; set; }

        /// <summary>
        /// Value of SubHeaderValue
        /// </summary>
        public string SubHeaderValue { get; set; }


        /// <summary>
        /// Value of IsLastItemInList
        /// </summary>
        public bool IsLastItemInList { get; set; }
    }

}
