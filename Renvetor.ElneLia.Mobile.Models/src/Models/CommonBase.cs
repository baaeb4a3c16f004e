/*
 * Status, error number and error message, all strings; CalculatorOutput inherits them, so each
 * output reply carries them.
 */
using Renvetor.ElneLia.Mobile.Models.Enums;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Common Base
    /// </summary>
    public class CommonBase
    {
        
        public string Status { get; set; }

        public string ErrorNo { get; set; }

        
        public string ErrorMsg { get; set; }
    }
}
