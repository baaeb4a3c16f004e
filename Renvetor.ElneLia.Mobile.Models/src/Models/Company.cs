using Renvetor.ELLETEC.Mobile.Core.Models;
using Renvetor.ElneLia.Mobile.Models.Enums;
using System;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// A title company: an entry of the company list, and the company's details (calculators, states, documents, branding).
    /// </summary>
    public class Company : ModelBase
    {
        private bool _isCompanySelected;

        public string CompanyName { get; set; }

        public Guid CompanyGUID { get; set; }

        public string CompanyCode { get; set; }

        public string AutomationId { get; set; }

        public bool IsCompanySelected
        {
            get => _isCompanySelected;
            set
            {
                _isCompanySelected = value;
                RaisePropertyChanged(nameof(IsCompanySelected));
            }
        }

        public List<State> States { get; set; }

        public string ColorScheme { get; set; }

        public string CompanyLogoUrlWhite { get; set; }

        public CompanyFeature? CompanyFeature { get; set; }

        public CalculatorConfigs CalculatorConfig { get; set; }

        public List<Calculator> Calculators { get; set; }

        public List<DocInfo> DocList { get; set; }

        public List<FloatingActionButton> FloatingActionButtonList { get; set; }

        public CompanyProfileDetail CompanyProfileDetail { get; set; } = new CompanyProfileDetail();

        /// <summary>Minutes after which the user's phone must be verified again by a one-time code.</summary>
        public int UserAuthenticatedExpiryInMinutes { get; set; }
    }
}
