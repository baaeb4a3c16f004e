namespace Renvetor.ElneLia.Mobile.Models.Enums
{
    /// <summary>
    /// Numeric values follow declaration order, so inserting members shifts existing values.
    /// The parser and the pages name the same controls in several ways: a picker is DropDown, Dropdown or Picker, a
    /// date is Date or DatePicker, and a text entry is Entry, Text or EditText_Special.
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
