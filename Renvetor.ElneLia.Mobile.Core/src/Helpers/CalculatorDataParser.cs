/*
 * Turns a calculator-definition JSON response into lists of UI control models and keeps them
 * consistent as values change. It also converts those controls and calculator results into request
 * and email models. ParseJson deserializes the definition and builds main and additional control
 * lists with PopulateControlList. It then links lookup-driven dropdowns to their parent controls
 * and runs the dropdown refresh, the value-change rules and any plugin over every control. The
 * lists and raw input items live in static fields, so the public update methods act on the
 * controls from the most recent ParseJson and must run after it. Numeric text is normalized by
 * ParseNumericValue and RemoveSymbol, which most of the conversions share.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Helpers
{
    public static class CalculatorDataParser
    {
        /// <summary>
        /// Main controls from the latest ParseJson; the public update methods search it by
        /// ControlId.
        /// </summary>
        private static List<CalculatorControl> controlList;
        /// <summary>
        /// Controls for fields flagged IsAdditionalField, kept apart from the main list and
        /// searched separately.
        /// </summary>
        private static List<CalculatorControl> addControlList;
        /// <summary>
        /// Raw input items of the latest parse by either ParseJson or ParseStaticCalcJson; rule
        /// building reads their IsAdditionalField flags.
        /// </summary>
        private static List<InputDataItem> inputDataItems;
        /// <summary>
        /// Filled only by ParseStaticCalcJson, which creates it before PopulateControlList adds to
        /// it.
        /// </summary>
        private static List<CalculatorControl> staticControlList;

        /// <summary>
        /// Returns the main controls, the additional controls and the States list from the annual
        /// tax configuration. Any exception during deserialization, building or rule application,
        /// including one thrown by a plugin, is caught and yields three nulls, so callers must
        /// check for null rather than for empty lists.
        /// </summary>
        public static (List<CalculatorControl>, List<CalculatorControl>, List<States>) ParseJson(string jsonString)
        {
            try
            {
                var response = JsonSerializer.Deserialize<ResponseInfo<CalculatorDetailResponse>>(jsonString);
                // inputDataItems must be set before PopulateControlList, because
                // AssignOnValueChanged uses it to decide whether each rule target is a main or an
                // additional field.
                inputDataItems = response.Message.Body.Calculator.InputData;

                // Fresh lists on each call replace the controls of any earlier parse, and the
                // public update methods then act only on these.
                controlList = new List<CalculatorControl>();
                addControlList = new List<CalculatorControl>();

                PopulateControlList(inputDataItems);

                // Runs only after both lists are filled, since it looks up parent controls in them
                // by ControlId.
                AssignImpactedControls(inputDataItems);

                // Each control's dependent dropdowns and value-change rules are applied in list
                // order, so a later control's rules can overwrite a value set by an earlier one.
                // UpdateImpactedFields refreshes the dependents again before applying its rules.
                foreach (var item in controlList)
                {
                    UpdateDropdownControlValue(item);
                    UpdateImpactedFields(item);

                    if (!String.IsNullOrEmpty(item.Plugin))
                        InputScreenPluginHelper.InvokePluginMethod(item.Plugin, controlList, addControlList);
                }

                // Additional fields go through the same steps after all main fields, so their
                // rules start from main-field values already settled.
                foreach (var item in addControlList)
                {
                    UpdateDropdownControlValue(item);
                    UpdateImpactedFields(item);

                    if (!String.IsNullOrEmpty(item.Plugin))
                        InputScreenPluginHelper.InvokePluginMethod(item.Plugin, controlList, addControlList);
                }

                // A missing annual tax configuration throws here and also ends in the null tuple.
                return (controlList, addControlList, response.Message.Body.Calculator.AnnualTaxConfigJSON.States);
            }
            catch
            {
                return (null, null, null);
            }
        }

        /// <summary>
        /// Builds one CalculatorControl per non-null input item; a null list does nothing. With
        /// calcType "Static" every control goes to staticControlList, which must already exist.
        /// Otherwise IsAdditionalField decides between addControlList and controlList, so each
        /// field lands in exactly one of them.
        /// </summary>
        private static void PopulateControlList(List<InputDataItem> inputItems, string calcType = "")
        {
            if (inputItems == null) return;
            foreach (var inpItem in inputItems)
            {
                if (inpItem == null) continue;
                // Required fields get a trailing " *" in the title, which CreateInputDataReq later
                // reads. An empty MaxAllowedValue becomes -1, and a non-numeric one makes
                // Convert.ToInt32 throw.
                var calcControl = new CalculatorControl()
                {
                    ControlId = inpItem.FieldName,
                    UiType = AssignUiType(inpItem.UiType),
                    Title = $"{inpItem.FieldDescription}{ (inpItem.Required ? " *" : string.Empty)}",
                    IsVisible = true,
                    Plugin = inpItem.Plugin,
                    IsLabelEditableField = inpItem.LabelEditable,
                    IsReadOnly = inpItem.IsReadOnly,
                    ShowInOutput = !inpItem.HideInOutput,
                    AllowAlphaNumeric = inpItem.AllowAlphaNumeric,
                    AllowNegative = inpItem.AllowNegative,
                    MaxAllowedValue = String.IsNullOrEmpty(inpItem.MaxAllowedValue) ? -1 : Convert.ToInt32(inpItem.MaxAllowedValue),
                    AboveLimitErrorMsg = inpItem.AboveLimitErrorMsg,
                    // A field without valid values keeps none (an undefined JsonElement can't be saved with a quote).
                    ValidValues = inpItem.ValidValues.ValueKind == JsonValueKind.Undefined ? null : inpItem.ValidValues,
                    VisibilityControls = inpItem.VisibilityControls
                };

                // The symbol must be set before AssignControlandDefaultValue, since numeric
                // defaults are formatted by it; for example, FieldType Currency with default
                // "1500" gives "$1,500.00".
                if (inpItem.FieldType == "Currency")
                    calcControl.Symbol = "$";
                else if (inpItem.FieldType == "Percentage")
                    calcControl.Symbol = "%";

                // AssignControlandDefaultValue needs UiType and Symbol already set.
                // AssignOnValueChanged only attaches the rule dictionaries and does not apply them
                // yet.
                calcControl = AssignControlandDefaultValue(calcControl, inpItem);
                calcControl = AssignOnValueChanged(calcControl, inpItem);

                if (calcType.Equals("Static"))
                {
                    staticControlList.Add(calcControl);
                }
                else
                {
                    if (!inpItem.IsAdditionalField)
                        controlList.Add(calcControl);

                    if (inpItem.IsAdditionalField)
                        addControlList.Add(calcControl);

                }
            }
        }
        /// <summary>
        /// Maps the definition's ui type text to the enum. Any other text, including null, falls
        /// back to EditText_Special, the same as "formattedEditTextSpecial".
        /// </summary>
        private static CalculatorControlEnums AssignUiType(string uiType)
        {
            return uiType switch
            {
                "dropdown" => CalculatorControlEnums.Dropdown,
                "date" => CalculatorControlEnums.Date,
                "formattedEditTextSpecial" => CalculatorControlEnums.EditText_Special,
                "switch" => CalculatorControlEnums.Switch,
                _ => CalculatorControlEnums.EditText_Special
            };
        }

        private static CalculatorControl AssignControlandDefaultValue(CalculatorControl calcControl, InputDataItem inpItem)
        {
            switch (calcControl.UiType)
            {
                case CalculatorControlEnums.Dropdown:
                    // Dropdown: an explicit default wins, then a "Select" entry, then the first
                    // value. A dropdown with no values has no first entry, so ControlValues[0]
                    // throws.
                    calcControl = AssignDropdownControlValue(calcControl, inpItem);
                    if (!String.IsNullOrEmpty(inpItem.DefaultValue))
                        calcControl.DefaultValue = inpItem.DefaultValue;
                    else if (calcControl.ControlValues.Any(x => x == "Select"))
                        calcControl.DefaultValue = "Select";
                    else
                        calcControl.DefaultValue = calcControl.ControlValues[0];
                    break;

                case CalculatorControlEnums.Date:
                    // Date: a missing default becomes today in MM/dd/yyyy. An empty string is
                    // kept, because only null is replaced.
                    calcControl.DefaultValue = inpItem.DefaultValue ?? DateTime.Now.ToString("MM/dd/yyyy");
                    break;

                case CalculatorControlEnums.EditText_Special:
                    // Edit text: the default is reformatted by the control's symbol, and blank
                    // text becomes null.
                    calcControl.DefaultValue = ParseNumericValue(inpItem.DefaultValue, calcControl.Symbol);
                    break;

                case CalculatorControlEnums.Switch:
                    // Switch: a missing default means "No", and the toggle is on only for "yes" in
                    // any letter case.
                    calcControl.DefaultValue = inpItem.DefaultValue ?? "No";
                    calcControl.IsSwitchEnabled = (calcControl.DefaultValue.ToLower() == "yes");
                    break;
            }

            return calcControl;
        }

        /// <summary>
        /// Fills the dropdown's initial values from ValidValues, which is either a plain JSON array
        /// of strings or an object. For an object, Type selects a fixed ValueList ("Static") or a
        /// lookup table ("LookUp"). For a lookup the values set here are only a starting list,
        /// which UpdatedDropdownAffectedControl later replaces from the parent control's current
        /// value. Any other Type leaves ControlValues as it was.
        /// </summary>
        private static CalculatorControl AssignDropdownControlValue(CalculatorControl control, InputDataItem inpItem)
        {
            ObservableCollection<string> localValidValues = new ObservableCollection<string>();
            ValidValues validValues = new ValidValues();

            if (inpItem.ValidValues.ValueKind == JsonValueKind.Array)
                localValidValues = JsonSerializer.Deserialize<ObservableCollection<string>>(inpItem.ValidValues.ToString());
            else
                validValues = JsonSerializer.Deserialize<ValidValues>(inpItem.ValidValues.ToString());

            if (inpItem.ValidValues.ValueKind == JsonValueKind.Array)
                control.ControlValues = localValidValues;
            else if (validValues.Type == "Static")
                control.ControlValues = JsonSerializer.Deserialize<ObservableCollection<string>>(validValues.ValueList.ToString());
            else if (validValues.Type == "LookUp")
            {
                List<Dependency> dependency = validValues.LookUpList;

                // With one lookup key, every pass assigns the first entry's values. With more
                // keys, each pass overwrites the previous one, so the result is the first
                // sub-entry of the last outer entry; for example, outer entries A and B give B's
                // first nested list.
                foreach (var depend in dependency)
                {
                    if (validValues.LookupKey.Count == 1)
                        control.ControlValues = JsonSerializer.Deserialize<ObservableCollection<string>>(dependency[0].ValueList.ToString());
                    else
                    {
                        List<Dependency> subDependencies = JsonSerializer.Deserialize<List<Dependency>>(depend.LookUpList.ToString());
                        control.ControlValues = JsonSerializer.Deserialize<ObservableCollection<string>>(subDependencies[0].ValueList.ToString());
                    }
                }
            }

            return control;
        }

        /// <summary>
        /// Builds, for each selected value named in the OnValueChanged rules, lists of field
        /// changes: Update entries from SetDefaultValue and Hide entries from HideControl. Each
        /// target is sorted into ImpactedFields or AdditionalImpactedFields by the
        /// IsAdditionalField flag of the matching input item. A target name that matches no input
        /// item is dropped. Without rules the dictionaries stay unset, which UpdateImpactedFields
        /// handles with null-conditional calls.
        /// </summary>
        private static CalculatorControl AssignOnValueChanged(CalculatorControl control, InputDataItem inpItem)
        {
            if (inpItem.OnValueChanged == null) return control;

            control.ImpactedFields = new Dictionary<string, List<AffectedControl>>();
            control.AdditionalImpactedFields = new Dictionary<string, List<AffectedControl>>();

            inpItem.OnValueChanged.ForEach(valueItem =>
            {
                valueItem.SelectedValue.ForEach(valueSelected =>
                {
                    // New lists are created for each selected value, so each dictionary key owns
                    // its own list even when several values share one rule.
                    List<AffectedControl> listOfAffectedControl = new List<AffectedControl>();
                    List<AffectedControl> listOfAddAffectedControl = new List<AffectedControl>();

                    if (valueItem.SetDefaultValue != null)
                    {

                        valueItem.SetDefaultValue.ForEach((setDefault) =>
                        {
                            var affectedControl = new AffectedControl()
                            {
                                ControlId = setDefault.FieldName,
                                DefaultValue = setDefault.DefaultValue,
                                AffectedState = "Update"
                            };
                            if (inputDataItems.Exists(x => x.FieldName == setDefault.FieldName && x.IsAdditionalField == false))
                                listOfAffectedControl.Add(affectedControl);
                            else if (inputDataItems.Exists(x => x.FieldName == setDefault.FieldName && x.IsAdditionalField == true))
                                listOfAddAffectedControl.Add(affectedControl);
                        });
                    }
                    (listOfAffectedControl, listOfAddAffectedControl) = AddHideControlField(valueItem, listOfAffectedControl, listOfAddAffectedControl);

                    // Keys with no entries are not stored. A selected value that produces entries
                    // twice, in one rule or across rules, makes Dictionary.Add throw.
                    control = AddFields(control, listOfAffectedControl, listOfAddAffectedControl, valueSelected);
                });
            });
            return control;
        }

        /// <summary>
        /// Stores the two lists under the selected value and skips any empty list, so a value with
        /// no changes and a value never named in the rules behave the same later.
        /// </summary>
        private static CalculatorControl AddFields(CalculatorControl control, List<AffectedControl> listOfAffectedControl, List<AffectedControl> listOfAddAffectedControl, string valueSelected)
        {
            if (listOfAffectedControl.Count > 0)
                control.ImpactedFields.Add(valueSelected, listOfAffectedControl);

            if (listOfAddAffectedControl.Count > 0)
                control.AdditionalImpactedFields.Add(valueSelected, listOfAddAffectedControl);

            return control;
        }

        /// <summary>
        /// Appends a Hide change with no value for each HideControl name, sorted between the two
        /// lists in the same way as Update changes. The lists passed in are filled in place and
        /// returned.
        /// </summary>
        private static (List<AffectedControl>, List<AffectedControl>) AddHideControlField(OnValueChanged valueItem, List<AffectedControl> listOfAffectedControl, List<AffectedControl> listOfAddAffectedControl)
        {
            if (valueItem.HideControl != null)
            {
                valueItem.HideControl.ForEach((hideControl) =>
                {
                    var affectedControl = new AffectedControl()
                    {
                        ControlId = hideControl,
                        DefaultValue = null,
                        AffectedState = "Hide"
                    };

                    if (inputDataItems.Exists(x => x.FieldName == hideControl && x.IsAdditionalField == false))
                        listOfAffectedControl.Add(affectedControl);
                    else if (inputDataItems.Exists(x => x.FieldName == hideControl && x.IsAdditionalField == true))
                        listOfAddAffectedControl.Add(affectedControl);
                });
            }
            return (listOfAffectedControl, listOfAddAffectedControl);
        }

        /// <summary>
        /// Links lookup-driven dropdowns to their parents. For each input whose ValidValues is a
        /// JSON object, every name in LookupKey is a parent. The input's field name is added to
        /// that parent's ControlsImpacted when the parent is a main control, or to its
        /// AddControlsImpacted when it is an additional one. Parents found in neither list are
        /// skipped, and arrays and other JSON kinds are skipped too.
        /// </summary>
        private static void AssignImpactedControls(List<InputDataItem> inpItems)
        {
            foreach (var item in inpItems)
            {
                if (item.ValidValues.ValueKind != JsonValueKind.Object) continue;

                ValidValues validValue = JsonSerializer.Deserialize<ValidValues>(item.ValidValues.ToString());
                foreach (string lookUp in validValue.LookupKey)
                {
                    controlList.Find(x => x.ControlId == lookUp)?.ControlsImpacted.Add(item.FieldName);
                    addControlList.Find(x => x.ControlId == lookUp)?.AddControlsImpacted.Add(item.FieldName);
                }
            }
        }

        /// <summary>
        /// Recomputes the values of every dropdown that depends on this control, main-list
        /// dependents first. Null dependency lists count as empty. Any exception ends the whole
        /// pass silently and leaves later dependents unchanged.
        /// </summary>
        public static void UpdateDropdownControlValue(CalculatorControl control)
        {
            try
            {
                var controlsImpacted = control.ControlsImpacted;
                var addControlsImpacted = control.AddControlsImpacted;

                foreach (var impactedControlItem in controlsImpacted ?? new List<String>())
                {
                    UpdatedDropdownAffectedControl(impactedControlItem, control);
                }

                foreach (var impactedControlItem in addControlsImpacted ?? new List<String>())
                {
                    UpdatedDropdownAffectedControl(impactedControlItem, control);
                }
            }
            catch { }
        }

        /// <summary>
        /// Finds the dependent by name in the main list, then in the additional list, and rebuilds
        /// its values from its lookup table. The dependent's current choice is always replaced: by
        /// "Select" when present, else by the first value, or by null when no values remain.
        /// </summary>
        private static void UpdatedDropdownAffectedControl(string impactedControlItem, CalculatorControl control)
        {
            CalculatorControl affectedControl = controlList.ToList().Find(x => x.ControlId == impactedControlItem)
                ?? addControlList.ToList().Find(x => x.ControlId == impactedControlItem);
            // Only names recorded by AssignImpactedControls reach here, and that method admits
            // only object-kind ValidValues, so this is a lookup object.
            ValidValues validValue = JsonSerializer.Deserialize<ValidValues>(affectedControl.ValidValues.ToString());
            // One key: the entry whose LookupKeyValue equals the parent's value supplies the list.
            // For example, parent value "TX" and entry {LookupKeyValue "TX", ValueList
            // ["Select","Austin"]} give those two values with "Select" chosen. No matching entry
            // gives an empty list and a null value.
            if (validValue.LookupKey.Count == 1)
            {
                var affectedItem = validValue.LookUpList.Find(x => x.LookupKeyValue == control.DefaultValue);
                affectedControl.ControlValues = new ObservableCollection<String>();
                if (affectedItem != null)
                    affectedControl.ControlValues = JsonSerializer.Deserialize<ObservableCollection<String>>(affectedItem.ValueList.ToString());
                affectedControl.DefaultValue = affectedControl.ControlValues.Any(x => x == "Select") ? "Select" : affectedControl.ControlValues.FirstOrDefault();
            }
            else
            {
                // Two keys: the parents are read from the main list by LookupKey[0] and
                // LookupKey[1], not from the control passed in, so the result is the same
                // whichever parent changed. The outer entry is matched on the first parent's
                // value, and its nested LookUpList on the second parent's value.
                CalculatorControl levelOneAffectedControl = controlList.ToList().Find(x => x.ControlId == validValue.LookupKey[0]);
                CalculatorControl levelTwoAffectedControl = controlList.ToList().Find(x => x.ControlId == validValue.LookupKey[1]);
                var dependencyItem = validValue.LookUpList.Find(x => x.LookupKeyValue == levelOneAffectedControl.DefaultValue);
                List<Dependency> dependencies = new List<Dependency>();
                if (dependencyItem != null)
                {
                    dependencies = JsonSerializer.Deserialize<List<Dependency>>(dependencyItem.LookUpList.ToString());
                }

                Dependency dependency = new Dependency();
                if (dependencies != null)
                    dependency = dependencies.Find(x => x.LookupKeyValue == levelTwoAffectedControl.DefaultValue);
                if (dependency != null)
                {
                    affectedControl.ControlValues = JsonSerializer.Deserialize<ObservableCollection<String>>(dependency.ValueList.ToString());

                }
                else
                    affectedControl.ControlValues = new ObservableCollection<String>();

                affectedControl.DefaultValue = affectedControl.ControlValues.Any(x => x == "Select") ? "Select" : affectedControl.ControlValues.FirstOrDefault();
            }
        }

        /// <summary>
        /// Applies this control's current value. It refreshes dependent dropdowns, shows every
        /// control named in VisibilityControls, then applies the Update and Hide changes stored
        /// under that exact value. Because the show step runs first, a control that is both listed
        /// there and hidden for the value ends up hidden.
        /// </summary>
        public static void UpdateImpactedFields(CalculatorControl control)
        {
            UpdateDropdownControlValue(control);
            var controlValue = control.DefaultValue;

            List<AffectedControl> listOfAffectedControls = new List<AffectedControl>();
            List<AffectedControl> listOfAddAffectedControls = new List<AffectedControl>();

            // TryGetValue writes null to the out list when the value is not a key, and the later
            // null-coalescing loops treat that as no changes. When the dictionary itself is null
            // the call is skipped and the empty list stays.
            control.ImpactedFields?.TryGetValue(controlValue, out listOfAffectedControls);
            control.AdditionalImpactedFields?.TryGetValue(controlValue, out listOfAddAffectedControls);

            foreach (var visibility in control.VisibilityControls ?? new List<string>())
            {
                CalculatorControl affectedControl = controlList.ToList().Find(x => x.ControlId == visibility);
                if (affectedControl != null)
                    affectedControl.IsVisible = true;
                CalculatorControl addAffectedControl = addControlList.ToList().Find(x => x.ControlId == visibility);
                if (addAffectedControl != null)
                    addAffectedControl.IsVisible = true;
            }

            // Main-list changes are matched in controlList and additional ones in addControlList,
            // as they were sorted when the rules were built.
            foreach (var field in listOfAffectedControls ?? new List<AffectedControl>())
            {
                var affectedControl = controlList.ToList().Find(x => x.ControlId == field.ControlId);
                UpdateImpactedFieldsSubMethod(affectedControl, field);
            }

            foreach (var field in listOfAddAffectedControls ?? new List<AffectedControl>())
            {
                var affectedControl = addControlList.ToList().Find(x => x.ControlId == field.ControlId);
                UpdateImpactedFieldsSubMethod(affectedControl, field);
            }

        }

        /// <summary>
        /// Applies one change. Update sets a dropdown only when the new value is among its current
        /// values, sets a switch and its toggle from "yes" in any case, or reformats numeric text
        /// by the control's symbol. Dropdown and switch updates then run that control's own rules
        /// recursively, so changes cascade through chains of fields. Other UI types, including
        /// Date, ignore Update. Hide clears both visibility flags. A null control or an unknown
        /// state does nothing.
        /// </summary>
        private static void UpdateImpactedFieldsSubMethod(CalculatorControl affectedControl, AffectedControl field)
        {
            if (affectedControl != null)
            {
                switch (field.AffectedState)
                {
                    case "Update":

                        if (affectedControl.UiType == CalculatorControlEnums.Dropdown &&
                            affectedControl.ControlValues.Any(x => x == field.DefaultValue))
                        {
                            affectedControl.DefaultValue = field.DefaultValue;
                            UpdateImpactedFields(affectedControl);
                        }
                        else if (affectedControl.UiType == CalculatorControlEnums.Switch)
                        {
                           affectedControl.DefaultValue = field.DefaultValue;
                            affectedControl.IsSwitchEnabled = (field.DefaultValue.ToLower() == "yes");
                            UpdateImpactedFields(affectedControl);
                        }
                        else if (affectedControl.UiType == CalculatorControlEnums.EditText_Special)
                        {
                            affectedControl.DefaultValue = ParseNumericValue(field.DefaultValue, affectedControl.Symbol);
                        }

                        break;

                    case "Hide":
                        affectedControl.IsVisible = false;
                        affectedControl.IsNestedControlVisible = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the control list for a static calculator: rules are attached but not applied, and
        /// dropdowns are not linked. inputDataItems is set first because PopulateControlList uses
        /// it. Unlike ParseJson, this method does not catch exceptions.
        /// </summary>
        public static List<CalculatorControl> ParseStaticCalcJson(string jsonString)
        {
            var response = JsonSerializer.Deserialize<ResponseInfo<CalculatorDetailResponse>>(jsonString);
            inputDataItems = response.Message.Body.Calculator.InputData;

            staticControlList = new List<CalculatorControl>();

            PopulateControlList(inputDataItems, "Static");

            return staticControlList;
        }

        /// <summary>
        /// Converts entered values into request items, one per entry and in the same order; a null
        /// or empty list gives an empty result. A field whose title contains an asterisk sends "0"
        /// when its value is null or empty. A value with "$" or "%" loses the symbol and its
        /// commas, so "$1,234.50" becomes "1234.50".
        /// </summary>
        public static List<InputDataReq> CreateInputDataReq(this List<CommonDictionary> calculatorInputValues)
        {
            List<InputDataReq> inputDataReqList = new List<InputDataReq>();
            if (calculatorInputValues != null && calculatorInputValues.Count > 0)
            {
                foreach (var calculatorInpValue in calculatorInputValues)
                {
                    var inputDataReq = new InputDataReq()
                    {
                        FieldName = calculatorInpValue.Key,
                        Value = calculatorInpValue.Value
                    };

                    if (calculatorInpValue.Title.Contains('*') && String.IsNullOrEmpty(calculatorInpValue.Value))
                        inputDataReq.Value = "0";

                    if (calculatorInpValue.Value != null && (calculatorInpValue.Value.Contains("$") || calculatorInpValue.Value.Contains("%")))
                        inputDataReq.Value = RemoveSymbol(inputDataReq.Value);

                    inputDataReqList.Add(inputDataReq);
                }
            }
            return inputDataReqList;
        }

        /// <summary>
        /// Normalizes numeric text for display; blank input gives null. Symbols and commas are
        /// stripped, and a pair of parentheses marks a negative. A number that parses is rounded to
        /// two places, formatted with N2 under the current culture, and given the symbol: "$" in
        /// front, "%" behind. For example, "(1,234.5)" with "$" gives "$(1,234.50)", and "7" with
        /// "%" gives "7.00%". Any other symbol, or text that does not parse, returns the stripped
        /// text.
        /// </summary>
        public static string ParseNumericValue(string strValue, string symbol)
        {
            string parsedValue = null;
            bool isNegative = false;
            if (string.IsNullOrWhiteSpace(strValue))
                return parsedValue;

            strValue = RemoveSymbol(strValue);
            if (strValue.Contains('(') && strValue.Contains(')'))
            {
                isNegative = true;
                strValue = strValue.Replace("(", String.Empty).Replace(")", String.Empty);
            }

            if (decimal.TryParse(strValue, out decimal dstrValue))
            {
                if (symbol == "$")
                {
                    // Math.Round on a decimal rounds halves to even, so 2.345 becomes 2.34 and
                    // 2.355 becomes 2.36.
                    dstrValue = Math.Round(dstrValue, 2);
                    parsedValue = symbol + string.Format("{0:N2}", dstrValue);
                }
                else if (symbol == "%")
                {
                    dstrValue = Math.Round(dstrValue, 2);
                    parsedValue = string.Format("{0:N2}", dstrValue) + symbol;
                }
                else
                    parsedValue = strValue;
            }
            else
                parsedValue = strValue;

            if (isNegative)
            {
                parsedValue = AddBraces(parsedValue, symbol);

            }

            return parsedValue;
        }

        /// <summary>
        /// Wraps a negative in parentheses while keeping the symbol outside, so "12.50%" becomes
        /// "(12.50)%". RemoveSymbol is called with onlySymbol so the N2 group separators stay.
        /// </summary>
        private static string AddBraces(string strValue, string symbol)
        {
            string bracesValue = string.Empty;
            if (symbol == "$")
                bracesValue = symbol + "(" + RemoveSymbol(strValue, true) + ")";
            else if (symbol == "%")
                bracesValue = "(" + RemoveSymbol(strValue, true) + ")" + symbol;
            else
                bracesValue = "(" + strValue + ")";

            return bracesValue;
        }

        /// <summary>
        /// Renames output fields whose labels the user edited. For each edited control the sections
        /// are searched in order, and only the first matching field, at either of the two levels
        /// checked, gets NewTitle as its DisplayName. The output list is changed in place and
        /// returned.
        /// </summary>
        public static List<OutputFields> RenameEditableFieldinResponse(List<CalculatorControl> editedLabelItems, List<OutputFields> outputFields)
        {
            if (editedLabelItems.Count == 0)
                return outputFields;

            editedLabelItems.ForEach(editedItem =>
            {
                bool fieldFound = false;
                foreach (var item in outputFields)
                {
                    var subItems = item.SectionItems.SubItems;

                    fieldFound = UpdateFieldFound(fieldFound, subItems, editedItem);
                    if (fieldFound)
                        break;
                }
            });

            return outputFields;
        }

        /// <summary>
        /// Compares each field name with the control id after removing every "Le" and spelling out
        /// Fee1 to Fee4; for example, "LeFee2" becomes "Fee2" and then "FeesTwo". A top-level item
        /// is checked before its children, and the first match ends the search with true. Otherwise
        /// the incoming flag is returned unchanged.
        /// </summary>
        private static bool UpdateFieldFound(bool fieldFound, List<SectionItems> subItems, CalculatorControl editedItem)
        {
            foreach (var subItem in subItems)
            {
                if (subItem.FieldName.Replace("Le", string.Empty).Replace("Fee1", "FeesOne").Replace("Fee2", "FeesTwo").Replace("Fee3", "FeesThree").Replace("Fee4", "FeesFour") == editedItem.ControlId)
                {
                    subItem.DisplayName = editedItem.NewTitle;
                    fieldFound = true;
                    break;
                }
                else if (subItem.SubItems != null)
                {
                    var itemSubItems = subItem.SubItems.Find(x => x.FieldName.Replace("Le", string.Empty).Replace("Fee1", "FeesOne").Replace("Fee2", "FeesTwo").Replace("Fee3", "FeesThree").Replace("Fee4", "FeesFour") == editedItem.ControlId);
                    if (itemSubItems != null)
                    {
                        itemSubItems.DisplayName = editedItem.NewTitle;
                        fieldFound = true;
                        break;
                    }
                }

            }
            return fieldFound;
        }

        /// <summary>
        /// Flattens main and additional controls into key/value entries, main controls first. Main
        /// controls carry Title, which may end in " *", and additional ones carry DisplayTitle.
        /// IsMandatory is copied from IsVisible. Values of controls with a symbol lose the symbol
        /// and commas, so "$2,000.00" becomes "2000.00". Null or empty lists add nothing.
        /// </summary>
        public static List<CommonDictionary> ConvertCalcControlsModelToDictionary(this List<CalculatorControl> calculatorInputValues, List<CalculatorControl> additionalInputValues)
        {
            List<CommonDictionary> commonDictionaries = new List<CommonDictionary>();
            if (calculatorInputValues != null && calculatorInputValues.Count > 0)
            {
                foreach (var calculatorInpValue in calculatorInputValues)
                {
                    var commonDictionary = new CommonDictionary()
                    {
                        Key = calculatorInpValue.ControlId,
                        Title = calculatorInpValue.Title,
                        IsMandatory = calculatorInpValue.IsVisible,
                        ShowInOutput = calculatorInpValue.ShowInOutput,
                        Value = calculatorInpValue.DefaultValue
                    };

                    if (calculatorInpValue.DefaultValue != null && !string.IsNullOrEmpty(calculatorInpValue.Symbol))
                        commonDictionary.Value = RemoveSymbol(commonDictionary.Value);

                    commonDictionaries.Add(commonDictionary);
                }
            }

            if (additionalInputValues != null && additionalInputValues.Count > 0)
            {
                foreach (var calculatorInpValue in additionalInputValues)
                {
                    var commonDictionary = new CommonDictionary()
                    {
                        Key = calculatorInpValue.ControlId,
                        Title = calculatorInpValue.DisplayTitle,
                        IsMandatory = calculatorInpValue.IsVisible,
                        ShowInOutput = calculatorInpValue.ShowInOutput,
                        Value = calculatorInpValue.DefaultValue
                    };

                    if (calculatorInpValue.DefaultValue != null && !string.IsNullOrEmpty(calculatorInpValue.Symbol))
                        commonDictionary.Value = RemoveSymbol(commonDictionary.Value);

                    commonDictionaries.Add(commonDictionary);
                }
            }

            return commonDictionaries;
        }

        /// <summary>
        /// Strips one currency or percent sign: when "$" is present, "%" is left alone. Commas are
        /// removed too unless onlySymbol is true. Null or empty text is returned unchanged.
        /// </summary>
        public static string RemoveSymbol(this string value, bool onlySymbol = false)
        {
            if (String.IsNullOrEmpty(value))
                return value;

            if (value.Contains("$"))
            {
                value = value.Replace("$", "");
            }
            else if (value.Contains("%"))
            {
                value = value.Replace("%", "");
            }

            if (value.Contains(",") && !onlySymbol)
            {
                value = value.Replace(",", "");
            }
            return value;
        }

        /// <summary>
        /// Reads an error code and description from a service response. Every backslash is removed
        /// and quotes next to braces are dropped, so a JSON object embedded as a string parses as a
        /// nested object; this also removes escapes inside ordinary string values. Message.Error is
        /// read only when Error and its errorCode are not null. Any failure, such as invalid JSON,
        /// a missing property or a non-string code, returns an undefined JsonElement and two empty
        /// strings, and the parsed root is lost.
        /// </summary>
        public static (JsonElement, string, string) CheckErrorResponse(string jsonResponse)
        {
            try
            {
                jsonResponse = jsonResponse.Replace("\\", string.Empty);
                jsonResponse = jsonResponse.Replace("}\"", "}");
                jsonResponse = jsonResponse.Replace("\"{", "{");
                string errorCode = string.Empty;
                string errorDescription = string.Empty;
                JsonDocument doc = JsonDocument.Parse(jsonResponse);
                var root = doc.RootElement;
                root = root.GetProperty("Message");
                var error = root.GetProperty("Error");
                if (error.ValueKind != JsonValueKind.Null && error.GetProperty("errorCode").ValueKind != JsonValueKind.Null)
                {
                    root = error.GetProperty("errorCode");
                    errorCode = root.GetString();
                    root = error.GetProperty("errorDescription");
                    errorDescription = root.GetString();
                }
                return (doc.RootElement, errorCode, errorDescription);
            }
            catch
            {
                JsonElement jsonElement = new JsonElement();
                return (jsonElement, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Builds the input part of an email. Names are the title with asterisks removed, which
        /// keeps the space that preceded a " *". Percent fields use DisplayTitle plus " %" and a
        /// bare number. Currency fields are reformatted as "$" amounts. Other fields send
        /// DefaultValue as it is.
        /// </summary>
        public static List<InputDataReq> ConvertInputValuesForEmail(List<CalculatorControl> calculatorInputValues)
        {
            var calculatorInputEmail = new List<InputDataReq>();
            if (calculatorInputValues != null && calculatorInputValues.Count > 0)
            {
                // Removes, from the caller's own list, every control that is not shown in output
                // or is not visible.
                calculatorInputValues.RemoveAll(x => !x.ShowInOutput || (x.ShowInOutput && !x.IsVisible));

                foreach (var calculatorInpValue in calculatorInputValues)
                {
                    var inputDataReq = new InputDataReq()
                    {
                        FieldName = calculatorInpValue.Title.Replace("*", string.Empty),
                        Value = calculatorInpValue.DefaultValue,
                    };

                    if (calculatorInpValue.Symbol == "%")
                    {
                        inputDataReq.FieldName = calculatorInpValue.DisplayTitle + " " + calculatorInpValue.Symbol;
                        inputDataReq.Value = RemoveSymbol(calculatorInpValue.DefaultValue);
                    }
                    else if (calculatorInpValue.Symbol == "$")
                        inputDataReq.Value = ParseNumericValue(calculatorInpValue.DefaultValue, calculatorInpValue.Symbol);

                    calculatorInputEmail.Add(inputDataReq);
                }
            }

            return calculatorInputEmail;
        }

        /// <summary>
        /// Lays out calculator results as email groups. The body column count is the number of
        /// outputs plus one, so three outputs give 4. Outputs are treated as parallel: rows are
        /// built by position, taking the same sub-item index from every output, so all outputs need
        /// the same item structure. Any exception stops building and returns what was assembled so
        /// far.
        /// </summary>
        public static CalculatorResponseEmail ConvertOutputValuesForEmail(CalculatorOutputResponse calculatorOutputResponse,
            ColSpan colSpan, string companyCode, List<CalculatorControl> calculatorControls, string showInLeFormatDefaultValue)
        {
            var calculatorOutput = new CalculatorResponseEmail();
            try
            {
                calculatorOutput.Headers = new List<HeaderEmail>();
                calculatorOutput = AddCalculatorOutputHeader(calculatorOutputResponse, calculatorOutput, colSpan, companyCode, calculatorControls, showInLeFormatDefaultValue);

                calculatorOutput.Body = new BodyEmail()
                {
                    Disclaimer = calculatorOutputResponse.Disclaimer,
                    MaxColNumber = calculatorOutputResponse.OutputData.Count + 1,
                    FeeGroup = new List<FeeGroupEmail>()
                };

                // The first group is one non-header row holding each output's section total,
                // formatted as a dollar amount.
                var firstActive = new FeeGroupEmail()
                {
                    Type = "Block",
                    FieldRow = new List<FieldRowEmail>()
                {
                    new FieldRowEmail()
                    {
                        Header = "N",
                        Field =new List<FieldEmail>()
                    }
                }
                };

                firstActive.FieldRow[0].Field.AddRange(calculatorOutputResponse.OutputData.Select(outputData => new
                {
                    outputData,
                    field = new FieldEmail
                    {
                        DisplayName = outputData.SectionItems.DisplayName,
                        DisplayValue = ParseNumericValue(outputData.SectionItems.DisplayValue, "$"),
                        FieldName = outputData.SectionItems.FieldName
                    }
                })
                .Select(i => i.field));

                calculatorOutput.Body.FeeGroup.Add(firstActive);

                // Each sub-item of the first output becomes a group. Without children it is a
                // Block with one plain row. With children it is a List whose header row ("Y") is
                // followed by one plain row per child. For example, two outputs with sub-items A
                // and B (children x and y) give a Block for A and a List of rows B, x and y, each
                // row holding two fields.
                calculatorOutputResponse.OutputData[0].SectionItems.SubItems.ForEach(middleItem =>
                {
                    FeeGroupEmail nextItemObj = new FeeGroupEmail()
                    {
                        FieldRow = new List<FieldRowEmail>()
                    };
                    FieldRowEmail fieldRow = new FieldRowEmail()
                    {
                        Field = new List<FieldEmail>()
                    };
                    // IndexOf returns the first equal item, and that position is used to read the
                    // matching sub-item of every output.
                    var middleIndex = calculatorOutputResponse.OutputData[0].SectionItems.SubItems.IndexOf(middleItem);
                    calculatorOutputResponse.OutputData.ForEach(item =>
                    {
                        var item2 = item.SectionItems.SubItems[middleIndex];
                        var field = new FieldEmail()
                        {
                            DisplayName = item2.DisplayName,
                            DisplayValue = ParseNumericValue(item2.DisplayValue, "$"),
                            FieldName = item2.FieldName
                        };
                        fieldRow.Field.Add(field);
                    });

                    if (middleItem.SubItems == null)
                    {
                        fieldRow.Header = "N";
                        nextItemObj.FieldRow.Add(fieldRow);
                        nextItemObj.Type = "Block";
                        calculatorOutput.Body.FeeGroup.Add(nextItemObj);
                    }
                    else
                    {
                        fieldRow.Header = "Y";
                        nextItemObj.Type = "List";
                        nextItemObj.FieldRow.Add(fieldRow);
                        middleItem.SubItems.ForEach(subItem =>
                        {
                            FieldRowEmail childFieldRow = new FieldRowEmail()
                            {
                                Header = "N",
                                Field = new List<FieldEmail>()
                            };
                            var childIndex = calculatorOutputResponse.OutputData[0].SectionItems.SubItems[middleIndex].SubItems.IndexOf(subItem);
                            calculatorOutputResponse.OutputData.ForEach(item =>
                            {
                                var item2 = item.SectionItems.SubItems[middleIndex].SubItems[childIndex];
                                var field = new FieldEmail()
                                {
                                    DisplayName = item2.DisplayName,
                                    DisplayValue = ParseNumericValue(item2.DisplayValue, "$"),
                                    FieldName = item2.FieldName
                                };
                                childFieldRow.Field.Add(field);
                            });
                            nextItemObj.FieldRow.Add(childFieldRow);
                        });
                        calculatorOutput.Body.FeeGroup.Add(nextItemObj);
                    }
                });

                // The same first-group object is added again, so it appears both first and last in
                // FeeGroup.
                calculatorOutput.Body.FeeGroup.Add(firstActive);
            }
            catch { }
            return calculatorOutput;
        }

        /// <summary>
        /// Adds at most one header, and only when there are several outputs. The company entry is
        /// looked up by code. When none is found, the entry with an empty code is used with a null
        /// filter key, which matches a header whose FilterKey is null. Otherwise the filter key is
        /// built from the company's format, and the first header with that key is added.
        /// </summary>
        private static CalculatorResponseEmail AddCalculatorOutputHeader(CalculatorOutputResponse calculatorOutputResponse, CalculatorResponseEmail calculatorOutput,
            ColSpan colSpan, string companyCode, List<CalculatorControl> calculatorControls, string showInLeFormatDefaultValue)
        {
            if (calculatorOutputResponse.OutputData.Count > 1)
            {
                var company = colSpan.Company.Find(x => x.CompanyCode == companyCode);
                string filterKeyValue = String.Empty;
                if (company == new CompanyEmailConfig() || company == null)
                {
                    company = colSpan.Company.Find(x => x.CompanyCode == String.Empty);
                    filterKeyValue = null;
                }
                else
                {
                    filterKeyValue = GenerateFilterKeyValue(company.FilterKeyFormat, calculatorControls, showInLeFormatDefaultValue);
                }

                foreach (var headerValue in company.Header)
                {
                    if (headerValue.FilterKey == filterKeyValue)
                    {
                        calculatorOutput.Headers.Add(headerValue);
                        break;
                    }
                }
            }
            return calculatorOutput;
        }

        /// <summary>
        /// Builds the header filter key by replacing each underscore-separated token of the format.
        /// "showinleformat" in any case becomes "LE" for a yes flag or "GFE" for a no flag, and any
        /// other token becomes the current value of the control with that id. For example,
        /// "ShowInLeFormat_LoanType" with flag "Yes" and LoanType "FHA" gives "LE_FHA". Replace
        /// acts on every occurrence of the token in the whole string.
        /// </summary>
        private static string GenerateFilterKeyValue(string filterKeyFormat, List<CalculatorControl> calculatorControls, string showInLeFormatDefaultValue)
        {
            var filters = filterKeyFormat.Split('_');
            foreach (var filter in filters)
            {
                if (filter.ToLower() == "showinleformat")
                    filterKeyFormat = filterKeyFormat.Replace(filter, showInLeFormatDefaultValue.ToLower()
                    .Replace("yes", "LE").Replace("no", "GFE"));
                else
                    filterKeyFormat = filterKeyFormat.Replace(filter, calculatorControls.Find(x => x.ControlId == filter).DefaultValue);
            }
            return filterKeyFormat;
        }

        /// <summary>
        /// Adds two percentage strings and returns the sum formatted as a percent, so "2.5%" and
        /// "3%" give "5.50%". If either value is null or empty the result is "0.00%". Non-numeric
        /// text makes Convert.ToDecimal throw, and that exception is not caught here.
        /// </summary>
        public static string UpdateTotalCommission(string buyersCommissionValue,
            string sellersCommissionValue)
        {
            buyersCommissionValue = RemoveSymbol(buyersCommissionValue);
            sellersCommissionValue = RemoveSymbol(sellersCommissionValue);

            var value = (!String.IsNullOrEmpty(buyersCommissionValue) && !String.IsNullOrEmpty(sellersCommissionValue)) ?
                (Convert.ToDecimal(buyersCommissionValue) + Convert.ToDecimal(sellersCommissionValue)).ToString()
                : "0.00";
            value = ParseNumericValue(value, "%");

            return value;
        }
    }
}
