/*
 * Three email template codes, numbered zero to two in declaration order.
 */
namespace Renvetor.ElneLia.Mobile.Models.Enums
{
    public enum EmailTemplateCode
    {
        STARTORDER,
        SENDDOC,
        EMAILRES
    }
}
