/*
 * One named field and its string value, as listed in calculator input bodies and mail error
 * bodies.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class InputDataReq
{
    public string FieldName { get; set; }
    public string Value { get; set; }
}
