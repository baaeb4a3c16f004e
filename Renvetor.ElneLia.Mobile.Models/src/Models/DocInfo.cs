using Renvetor.ELLETEC.Mobile.Core.Models;
using System;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Object containing property to display document list(or) document protocols.
    /// </summary>
    public class DocInfo : ModelBase
    {
        private string _size;
        private bool isSelected;

        /// <summary>
        /// Code of document.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Name of document that needs to be displayed in the document&#39;s list  and document protocol&#39;s list.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Document file type.
        /// </summary>
        public string File { get; set; }

        /// <summary>
        /// Size of the Document.
        /// </summary>
        public string Size
        {
            get
            {
                // Treats the stored value as bytes and returns megabytes, rounded to two places
                // with banker's rounding. "1572864" gives "1.5" and exactly 2.125 MB gives "2.12".
                // A null value reads as "0", non-numeric text throws FormatException, and parsing
                // and output both follow the current culture.
                return Math.Round(Convert.ToDecimal(_size) / 1024 / 1024, 2).ToString();
            }
            set
            {
                // Takes the raw value while the getter returns megabytes. Assigning a read Size
                // back therefore divides it by 1048576 a second time.
                _size = value;
            }
        }

        /// <summary>
        /// Selection indicator of individual Document.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// URL of the document.
        /// </summary>
        public string DocumentUrl { get; set; }

        /// <summary>
        /// AutomationId of the document.
        /// </summary>
        public string AutomationId { get; set; }
    }
}
