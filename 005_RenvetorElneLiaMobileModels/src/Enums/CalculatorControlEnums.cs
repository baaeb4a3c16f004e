namespace Renvetor.ElneLia.Mobile.Models.Enums
{
    /// <summary>
    /// Numeric values follow declaration order, so inserting members shifts existing values.
    /// </summary>
    public enum CalculatorControlEnums
    {
        DropDown,
        Date,
        Entry,
        Switch,
        AutoPopulate
    }
}
