using Renvetor.ELLETEC.Mobile.Core.Models;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class AffectedControl : ModelBase
    {
        /// <summary>
        /// Dependent control code
        /// </summary>
        public string ControlId { get; set; }

        /// <summary>
        /// State of Dependent field when affected control changes
        /// </summary>
        public string AffectedState { get; set; }

        /// <summary>
        /// DefaultValue
        /// </summary>
        public string DefaultValue { get; set; }
    }
}
