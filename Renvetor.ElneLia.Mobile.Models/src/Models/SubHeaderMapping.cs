using System.Collections.Generic;
using System.ComponentModel;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing sub heading and its values
    /// </summary>
    public class SubHeaderMapping : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsSubHeadingExpanded. It starts false, so every subheading begins
        /// collapsed until a view sets it.
        /// </summary>
        private bool _isSubHeadingExpanded;

        /// <summary>
        /// Indicating Subheading is expanded or not
        /// </summary>
        public bool IsSubHeadingExpanded
        {
            get
            {
                return _isSubHeadingExpanded;
            }
            set
            {
                _isSubHeadingExpanded = value;
                // This fires on every assignment, even when the value is unchanged. The name
                // passed must match the property name exactly, or bound views won't refresh.
                NotifyPropertyChanged("IsSubHeadingExpanded");
            }
        }

        /// <summary>
        /// Automation Id for the button
        /// </summary>
        public string AutomationId { get; set; }

        /// <summary>
        /// Notify on property change
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the null-conditional call does nothing, so the property can be
            // set before any view binds.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Property changed event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Value of Title for Subheading
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Class containing Subheader label and its value
        /// </summary>
        public List<SubHeaderValueMapping> SubHeaderValueMappingList { get; set; }

    }
}
