namespace Renvetor.ElneLia.Mobile.Models.Enums
{
    /// <summary>
    /// Numeric values follow declaration order, so inserting members shifts existing values.
    /// The parser sets a control's kind under one name (Dropdown, Date, EditText_Special) and the
    /// pages read it under another (Picker/DropDown, DatePicker, Entry/Text), so each alias shares
    /// its kind's value.
    /// </summary>
    public enum CalculatorControlEnums
    {
        DropDown,
        Date,
        Entry,
        Switch,
        AutoPopulate,
        Dropdown = DropDown,
        Picker = DropDown,
        DatePicker = Date,
        Text = Entry,
        EditText_Special = Entry
    }
}
