/*
 * Describes one calculator by code, name, layout JSON text, effective version and filter key.
 */
namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class Calculator
    {
        public string CalculatorCode { get; set; }
        public string CalculatorName { get; set; }
        public string LayOutJSON { get; set; }
        public string EffectiveVersion { get; set; }
        public string FilterKey { get; set; }
    }
}
