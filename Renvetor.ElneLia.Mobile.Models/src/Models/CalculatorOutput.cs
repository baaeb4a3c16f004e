/*
 * Models a calculator result tree. CalculatorOutput takes Status and the error fields from
 * CommonBase and adds sections, filters, headers, a body and a button string. Body holds FeeGroup
 * entries, each with FieldRow rows of Field cells. Headers holds Header entries that also list
 * Field values, and each Filter pairs one Headers set with one Body. Section groups Field values
 * under a key and a type.
 */
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class CalculatorOutput : CommonBase
    {
        public List<Section> SectionList { get; set; }
        public List<Filter> FilterList { get; set; }
        public Headers Headers { get; set; }
        public Body Body { get; set; }
        public string Button { get; set; }
    }
    public class Filter
    {
        public Headers Header { get; set; }
        public Body Body { get; set; }
    }

    public class Headers
    {
        public List<Header> Header { get; set; }
    }

    public class Body
    {
        public List<FeeGroup> FeeGroup { get; set; }
        public string Disclaimer { get; set; }
        public int MaxColNumber { get; set; }
    }

    public class Header
    {
        public string DisplayMode { get; set; }
        public List<Field> Field { get; set; }
    }

    public class FeeGroup
    {
        public string Type { get; set; }
        public List<FieldRow> FieldRow { get; set; }
        /// <summary>
        /// Flags and counts such as IsCollapsible and NumCol are strings, so readers must parse
        /// them, whereas Body.MaxColNumber is an int.
        /// </summary>
        public string IsCollapsible { get; set; }
    }

    public class FieldRow
    {
        public string Header { get; set; }
        public List<Field> Field { get; set; }
        public string TextAlign { get; set; }
    }

    public class Section
    {
        public string SectionDispName { get; set; }
        public string SectionDispValue { get; set; }
        public string SectionKey { get; set; }
        public string SectionType { get; set; }
        public string EndorsementFlag { get; set; }
        public List<Field> Field { get; set; }
    }

    public class Field
    {
        public string DisplayName { get; set; }
        public string DisplayValue { get; set; }
        public string FieldKey { get; set; }
        public string DisplayPosition { get; set; }
        public string Label { get; set; }
        public string NumCol { get; set; }
        public string TextColor { get; set; }
    }
}
