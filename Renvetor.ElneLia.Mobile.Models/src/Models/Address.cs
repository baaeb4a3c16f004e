/*
 * Plain address record of street line, city, state and zip strings, collected by
 * CalculatorControl.PropertyAddressList.
 */
namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class Address
    {
        public string PropertyAddress1 { get; set; }
        public string PropertyCity { get; set; }
        public string PropertyState { get; set; }
        public string PropertyZip { get; set; }
    }
}
