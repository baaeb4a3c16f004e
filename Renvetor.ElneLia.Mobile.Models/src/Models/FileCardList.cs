namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing File Card List
    /// </summary>
    public class FileCardList
    {
        /// <summary>
        /// Inst File Nbr  //with UI comma seperator
        /// </summary>
        public string OrderRefNum { get; set; }

        /// <summary>
        /// Inst File Status  //with UI start with upper case
        /// </summary>
        public string OrdStatus { get; set; }

        /// <summary>
        /// A plain string here, whereas FileDetail.PropertyAddress is an Address object, so
        /// converting between the two needs explicit mapping.
        /// </summary>
        public string PropertyAddress { get; set; }

        /// <summary>
        /// Inst Create date time  //with UI MM/dd/yyyy format
        /// </summary>
        public string OrderDate { get; set; }
    }
}
