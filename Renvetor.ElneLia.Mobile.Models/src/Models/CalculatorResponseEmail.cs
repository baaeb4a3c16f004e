/*
 * Holds the output tree in an email-oriented form. Headers are a flat list of HeaderEmail, each
 * with a display mode, FieldEmail values and a filter key. BodyEmail nests fee groups, field rows
 * and FieldEmail cells, and CompanyEmailConfig reuses HeaderEmail.
 */
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{

    public class CalculatorResponseEmail
    {
        public List<HeaderEmail> Headers { get; set; }
        public BodyEmail Body { get; set; }
    }

    public class BodyEmail
    {
        public List<FeeGroupEmail> FeeGroup { get; set; }
        public string Disclaimer { get; set; }
        public int MaxColNumber { get; set; }
    }

    public class HeaderEmail
    {
        public string DisplayMode { get; set; }
        public List<FieldEmail> Values { get; set; }
        public string FilterKey { get; set; }
    }

    public class FeeGroupEmail
    {
        public string Type { get; set; }
        public List<FieldRowEmail> FieldRow { get; set; }
    }

    public class FieldRowEmail
    {
        public string Header { get; set; }
        public List<FieldEmail> Field { get; set; }
    }

    public class FieldEmail
    {
        public string DisplayName { get; set; }
        public string DisplayValue { get; set; }
        public string FieldName { get; set; }
        public string NumCol { get; set; }
        /// <summary>
        /// Self-referencing, so FieldEmail values can nest to any depth; the list is null unless it
        /// is filled.
        /// </summary>
        public List<FieldEmail> SubItems { get; set; }
    }
}
