namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing header label and header value
    /// </summary>
    public class HeaderValueMapping
    {
        /// <summary>
        /// Value of HeaderLabel
        /// </summary>
        public string HeaderLabel { get; set; }

        /// <summary>
        /// Value of HeaderValue
        /// </summary>
        public string HeaderValue { get; set; }


        /// <summary>
        /// Value of LastItemInList
        /// </summary>
        public bool IsLastItemInList { get; set; }
    }
}
