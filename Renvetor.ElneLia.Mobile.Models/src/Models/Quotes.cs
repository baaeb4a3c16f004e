/*
 * Carries one saved quote: its identifiers and version, the title company, the price and loan
 * amounts with their display titles, and the user's inputs.
 */
using System;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class Quotes
    {
        public string QuoteId { get; set; }
        public string CalcType { get; set; }
        public string CalcName { get; set; }
        public string QuoteVersion { get; set; }
        public string TitleCompanyCode { get; set; }
        public Guid TitleCompanyGUID { get; set; }
        public string TitleCompany { get; set; }
        public string QuoteName { get; set; }
        /// <summary>
        /// Price and LoanAmount are kept as text, so any arithmetic on them must parse them first.
        /// </summary>
        public string Price { get; set; }
        public string PriceTitle { get; set; }
        public string LoanAmount { get; set; }
        public string LoanTitle { get; set; }
        /// <summary>
        /// The user's inputs are held both as dictionary entries and as two control lists, and
        /// nothing here keeps them in step.
        /// </summary>
        public List<CommonDictionary> UserInputDictionary { get; set; }
        public List<CalculatorControl> UserInputControls { get; set; }
        public List<CalculatorControl> AdditionalUserInputControls { get; set; }
        public DateTime ModifiedTime { get; set; }
        public string PropertyAddress { get; set; }
        /// <summary>
        /// This property will be used as identifier for Automation
        /// </summary>
        public string AutomationId { get; set; }
    }
}
