/*
 * Describes a calculator definition as it is read from JSON. CalculatorDetails lists InputDataItem
 * entries, and each item's OnValueChanged rules pair selected values with SetDefaultValue targets
 * and with controls to hide. ValidValues and Dependency model lookup lists. When read with
 * System.Text.Json, their object-typed members arrive as JsonElement and stay unparsed until
 * inspected. CalculatorMasterControl, built on MemberBase, carries master-data keys and values.
 */
using Renvetor.ELLETEC.Core.Model;
using System.Collections.Generic;
using System.Text.Json;
using Renvetor.ElneLia.Mobile.Models.Enums;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class CalculatorDetails
    {
        public string Code { get; set; }
        public string CalculatorName { get; set; }

        public List<InputDataItem> InputData { get; set; }
        public StatesList AnnualTaxConfigJSON { get; set; }
    }

    public class InputDataItem
    {
        public string UiType { get; set; }
        public string FieldName { get; set; }
        public string FieldDescription { get; set; }
        /// <summary>
        /// Raw JSON kept unparsed. When the member is absent, this stays default(JsonElement),
        /// whose ValueKind is Undefined.
        /// </summary>
        public JsonElement ValidValues { get; set; }
        public string DefaultValue { get; set; }
        public string FieldType { get; set; }
        public string Plugin { get; set; }

        public bool Required { get; set; }

        public List<OnValueChanged> OnValueChanged { get; set; }
        /// <summary>
        /// A string here, while CalculatorControl.MaxAllowedValue is an int, so carrying the value
        /// across needs a parse.
        /// </summary>
        public string MaxAllowedValue { get; set; }

        public string AboveLimitErrorMsg { get; set; }

        public bool IsAdditionalField { get; set; }

        public bool HideInOutput { get; set; }

        public bool AllowAlphaNumeric { get; set; }
        public bool IsReadOnly { get; set; }

        public bool LabelEditable { get; set; }
        public bool AllowNegative { get; set; }

        public List<string> VisibilityControls { get; set; }
    }

    public class OnValueChanged
    {
        /// <summary>
        /// The three lists are independent; nothing here requires them to be non-null or of
        /// matching length.
        /// </summary>
        public List<string> SelectedValue { get; set; }
        public List<SetDefaultValue> SetDefaultValue { get; set; }
        public List<string> HideControl { get; set; }
    }

    public class SetDefaultValue
    {
        public string FieldName { get; set; }
        public string DefaultValue { get; set; }
    }

    public class ValidValues
    {
        public string Type { get; set; }
        public List<string> LookupKey { get; set; }
        public object ValueList { get; set; }
        public List<Dependency> LookUpList { get; set; }
    }

    public class Dependency
    {
        public string LookupKeyName { get; set; }
        public string LookupKeyValue { get; set; }
        public object ValueList { get; set; }
        public object LookUpList { get; set; }
    }

    public class CalculatorMasterControl : MemberBase
    {
        public string MasterDataKey { get; set; }
        public List<string> MasterDataValue { get; set; }
        public string ParentMasterDataKey { get; set; }
        public string MasterParentDataKey { get; set; }
    }
}
