/*
 * Three commission type codes, numbered from zero in declaration order.
 */
namespace Renvetor.ElneLia.Mobile.Models.Enums
{
    public enum CommisionTypeCode
    {
        BUYERCOMM,
        OTHFLTCOMM,
        SELERCOMM
    }
}
