/*
 * Carries a calculator result for display: its identity, a disclaimer, and an OutputData list
 * whose OutputFields each pair a header with one SectionItems. SectionItems builds on ModelBase so
 * views can bind to it, and it nests through SubItems to any depth.
 */
using Renvetor.ELLETEC.Mobile.Core.Models;
using System;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class CalculatorOutputResponse
    {
        public string CalculatorName { get; set; }
        public Guid CompanyId { get; set; }
        public string CalculatorCode { get; set; }
        public string Disclaimer { get; set; }
        public List<OutputFields> OutputData { get; set; }
    }
    public class OutputFields
    {
        public string SectionHeader { get; set; }
        /// <summary>
        /// Init-only, so it is set during object creation or deserialization and fixed afterwards;
        /// FieldName works the same way.
        /// </summary>
        public SectionItems SectionItems { get; init; }
    }

    public class SectionItems : ModelBase
    {
        public string AutomationId { get; set; }
        public string DisplayName { get; set; }
        public string DisplaySubName { get; set; }

        public string FieldType { get; set; }
        public string DisplayValue { get; set; }
        public string FieldName { get; init; }
        public bool IsLastItemInList { get; set; }
        private bool _isExpanded;
        /// <summary>
        /// The only member here that raises a change notification, so toggling it updates bound
        /// views.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public List<SectionItems> SubItems { get; set; }
    }
}
