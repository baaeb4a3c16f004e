/*
 * Bindable state for one calculator input control, built on ModelBase. Properties with backing
 * fields store the value and then call RaisePropertyChanged with their own name. Auto-properties
 * such as UiType, ControlId and IsReadOnly do not notify. The Title setter also derives
 * DisplayTitle, and the DefaultValue setter reads UiType, so UiType should be assigned before
 * DefaultValue. ImpactedFields and AdditionalImpactedFields key lists of AffectedControl by a
 * state string.
 */
using Microsoft.Maui;
using Renvetor.ELLETEC.Mobile.Core.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Renvetor.ElneLia.Mobile.Models.Enums;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class CalculatorControl : ModelBase
    {
        private bool _isVisible;
        private string _title;
        private ObservableCollection<string> _controlValues;
        private string _defaultvalue;
        /// <summary>
        /// Starts as an empty collection, so it is non-null until the setter is given null;
        /// ControlValues and VisibilityControls have no initializer and start out null.
        /// </summary>
        private ObservableCollection<Address> _propertyAddressList = new ObservableCollection<Address>();
        private bool _isSwitchEnabled;
        private string _newTitle;
        private bool _isPickerLabelVisible;
        private string _displayTitle;
        private bool _isNestedControlVisible;
        private bool _showInOutput;
        private bool _isLabelEditableField;
        private bool _isAddressRemoveVisible;
        private Thickness _addressMarginThickness;
        /// <summary>
        /// Raises no change notification. The DefaultValue setter checks this value, so the
        /// DropDown rule for null only applies once UiType has already been set.
        /// </summary>
        public CalculatorControlEnums UiType { get; set; }

        public string ControlId { get; set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                // Title must be non-null because Replace is called on it. DisplayTitle gets the
                // text with every asterisk removed and raises its own notification before Title
                // does; for example, "Price*" gives a DisplayTitle of "Price".
                DisplayTitle = value.Replace("*", string.Empty);
                RaisePropertyChanged("Title");
            }
        }
        //This is for control list effected by the current active control, 1st -> State, 2nd-> List of Impacted controls 
        public Dictionary<string, List<AffectedControl>> ImpactedFields { get; set; }

        //This is for additional control list effected by the current active control, 1st -> State, 2nd-> List of Impacted controls, Only applicable for additional fields
        public Dictionary<string, List<AffectedControl>> AdditionalImpactedFields { get; set; }

        /// <summary>
        /// Both impacted-control lists start empty rather than null, so callers can add to them
        /// without a null check.
        /// </summary>
        public List<string> ControlsImpacted { get; set; } = new List<string>();

        //This has list of controls to which the control is effecting 
        public List<string> AddControlsImpacted { get; set; } = new List<string>();
        public ObservableCollection<string> ControlValues
        {
            get
            {
                return _controlValues;
            }
            set
            {
                _controlValues = value;
                RaisePropertyChanged("ControlValues");
            }
        }

        public string DefaultValue
        {
            get
            {
                return _defaultvalue;
            }
            set
            {
                // For a DropDown, assigning null keeps the current value, because the field is
                // reassigned to itself, yet DefaultValue is still raised; for example, "Yes"
                // followed by null leaves "Yes". Other UiTypes store null as given.
                if (value == null && UiType == CalculatorControlEnums.DropDown) _defaultvalue = DefaultValue;
                else
                    _defaultvalue = value;
                RaisePropertyChanged("DefaultValue");
            }
        }

        /// <summary>
        /// A separate string with no link to DefaultValue; writing it neither changes DefaultValue
        /// nor raises any notification.
        /// </summary>
        public string SetDefaultValue { get; set; }

        /// <summary>
        /// Like the other auto-properties here, SelectedIndex does not notify, so a bound view
        /// won't see changes made after binding.
        /// </summary>
        public int SelectedIndex { get; set; }

        public string Symbol { get; set; }

        public bool IsSwitchEnabled
        {
            get
            {
                return _isSwitchEnabled;
            }
            set
            {
                _isSwitchEnabled = value;
                RaisePropertyChanged("IsSwitchEnabled");
            }
        }
        public bool IsReadOnly { get; set; }

        public int MaxAllowedValue { get; set; }

        public string AboveLimitErrorMsg { get; set; }

        public string NewTitle
        {
            get
            {
                return _newTitle;
            }
            set
            {
                _newTitle = value;
                RaisePropertyChanged("NewTitle");
            }
        }

        public bool IsLastItemInList { get; set; }

        public bool IsPickerLabelVisible
        {
            get => _isPickerLabelVisible;
            set
            {
                _isPickerLabelVisible = value;
                RaisePropertyChanged("IsPickerLabelVisible");
            }
        }

        /// <summary>
        /// Can be set on its own, which leaves it out of step with Title until Title is next
        /// assigned.
        /// </summary>
        public string DisplayTitle
        {
            get
            {
                return _displayTitle;
            }
            set
            {
                _displayTitle = value;
                RaisePropertyChanged("DisplayTitle");
            }
        }

        public bool IsNestedControlVisible
        {
            get
            {
                return _isNestedControlVisible;
            }
            set
            {
                _isNestedControlVisible = value;
                RaisePropertyChanged("IsNestedControlVisible");
            }
        }

        public bool ShowInOutput
        {
            get { return _showInOutput; }
            set
            {
                _showInOutput = value;
                RaisePropertyChanged("ShowInOutput");
            }
        }

        public bool AllowAlphaNumeric { get; set; }

        public bool IsLabelEditableField
        {
            get { return _isLabelEditableField; }
            set
            {
                _isLabelEditableField = value;
                RaisePropertyChanged("IsLabelEditableField");
            }
        }

        public bool AllowNegative { get; set; }

        public string AutomationId { get; set; }

        public ObservableCollection<Address> PropertyAddressList
        {
            get { return _propertyAddressList; }
            set
            {
                _propertyAddressList = value;
                RaisePropertyChanged("PropertyAddressList");
            }
        }

        public bool IsAddressRemoveVisible
        {
            get { return _isAddressRemoveVisible; }
            set
            {
                _isAddressRemoveVisible = value;
                RaisePropertyChanged("IsAddressRemoveVisible");
            }
        }
        /// <summary>
        /// Thickness is a struct, so until this is set the margin is zero on every side.
        /// </summary>
        public Thickness AddressMarginThickness
        {
            get { return _addressMarginThickness; }
            set
            {
                _addressMarginThickness = value;
                RaisePropertyChanged("AddressMarginThickness");
            }
        }

        public string Plugin { get; set; }
        /// <summary>
        /// Typed as object, so no shape is enforced here; whatever fills it decides what it holds.
        /// </summary>
        public object ValidValues { get; set; }

        public List<string> VisibilityControls { get; set; }
    }
}
