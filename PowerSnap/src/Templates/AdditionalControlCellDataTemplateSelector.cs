/*
 * Picks a cell template for a calculator control from its UiType. The five templates are assigned
 * from outside, typically in XAML. The item is cast to CalculatorControl on every check, so the
 * selector requires that item type.
 */
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.Templates
{
    public class AdditionalControlCellDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EntryTemplate { get; set; }
        public DataTemplate SwitchTemplate { get; set; }
        public DataTemplate PickerTemplate { get; set; }
        public DataTemplate DateTemplate { get; set; }
        public DataTemplate AutoPopulateTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            DataTemplate _dataTemplate = null;

            // The Entry whose ControlId is "PropertyAddress" is tested before the plain Entry
            // branch, which would otherwise take it. Choosing this template also shows the item's
            // remove button and sets a right margin of 10 on every selection.
            if (((CalculatorControl)item).UiType == CalculatorControlEnums.Entry && ((CalculatorControl)item).ControlId == "PropertyAddress")
            {
                ((CalculatorControl)item).IsAddressRemoveVisible = true;
                ((CalculatorControl)item).AddressMarginThickness = new Thickness(0, 0, 10, 0);
               _dataTemplate =  this.AutoPopulateTemplate;
            }
            else if (((CalculatorControl)item).UiType == CalculatorControlEnums.Switch)
            {
                _dataTemplate = this.SwitchTemplate;
            }
            else if (((CalculatorControl)item).UiType == CalculatorControlEnums.Picker)
            {
                _dataTemplate = PickerTemplate;
            }
            else if (((CalculatorControl)item).UiType == CalculatorControlEnums.DatePicker)
            {
                _dataTemplate = DateTemplate;
            }
            else if (((CalculatorControl)item).UiType == CalculatorControlEnums.Entry)
            {
                _dataTemplate = this.EntryTemplate;
            }
            // Null when no branch matches the UiType or the chosen template was never assigned.
            return _dataTemplate;
        }
    }
}
