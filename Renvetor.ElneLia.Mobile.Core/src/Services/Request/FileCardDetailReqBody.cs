/*
 * Request body for one file card's detail, keyed by mobile number, order id and requestor type.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class FileCardDetailReqBody
{
    public string  MobileNumber { get; set; }

    public string  OrderId { get; set; }

    public string  RequestorType { get; set; }
}
