/*
 * Describes one tab of a scrollable header: its text, position, selection state and optional badge
 * count. Only the selection state and badge count report changes.
 */
using System;
using System.ComponentModel;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
	public class ScrollableHeaderItemModel : Renvetor.ELLETEC.Mobile.Core.Models.ModelBase, INotifyPropertyChanged
    {
        #region properties
        public string Header { get; set; }

        public int Index { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Nullable, so null stays distinct from a count of zero.
        /// </summary>
        private int? _badgeCount;
        public int? BadgeCount
        {
            get { return _badgeCount; }
            set
            {
                _badgeCount = value;
                this.OnPropertyChanged("BadgeCount");
            }
        }

		public string AutomationId { get; set; }

        #endregion

        #region notifier
        /// <summary>
        /// IsSelected and BadgeCount raise through this event by way of OnPropertyChanged, not
        /// through any notifier of ModelBase. Header, Index and AutomationId never notify.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region protected/private
        /// <summary>
        /// Raises on every set, even when the value is unchanged.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
