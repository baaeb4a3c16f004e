using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.Templates
{
    /// <summary>
    /// Picks the input cell of a calculator control by its UI type; the property address gets the address look-up.
    /// </summary>
    public class ControlCellDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EntryTemplate { get; set; }
        public DataTemplate SwitchTemplate { get; set; }
        public DataTemplate PickerTemplate { get; set; }
        public DataTemplate DateTemplate { get; set; }
        public DataTemplate AutoPopulateTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var control = (CalculatorControl)item;
            if (control.ControlId == "PropertyAddress" || control.UiType == CalculatorControlEnums.AutoPopulate)
                return AutoPopulateTemplate;

            if (control.UiType == CalculatorControlEnums.Switch)
                return SwitchTemplate;
            if (control.UiType == CalculatorControlEnums.Picker || control.UiType == CalculatorControlEnums.DropDown)
                return PickerTemplate;
            if (control.UiType == CalculatorControlEnums.DatePicker || control.UiType == CalculatorControlEnums.Date)
                return DateTemplate;

            return EntryTemplate;
        }
    }
}
