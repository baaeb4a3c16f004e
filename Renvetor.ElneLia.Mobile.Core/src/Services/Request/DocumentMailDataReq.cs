/*
 * Mail request body that pairs a company code and an operation name with InputData, which travels
 * as a single string.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class DocumentMailDataReq
{
    public string CompanyCode { get; set; }
    public string OperationName { get; set; }
    public string InputData { get; set; }
}
