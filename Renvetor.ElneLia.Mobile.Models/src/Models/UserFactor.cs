/*
 * Holds one user factor's type, status and value, each a string.
 */
namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class UserFactor
    {
        public string FactorType { get; set; }
        public string Status { get; set; }
        public string FactorValue { get; set; }
    }
}
