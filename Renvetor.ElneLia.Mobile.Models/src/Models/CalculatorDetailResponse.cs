/*
 * Wraps a single CalculatorDetails object under the Calculator property.
 */
namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class CalculatorDetailResponse
    {
        public CalculatorDetails Calculator { get; set; }
    }
}
