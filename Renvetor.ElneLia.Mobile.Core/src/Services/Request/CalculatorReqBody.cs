/*
 * Request body that identifies a calculator by code, together with a user code and a company GUID.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class CalculatorReqBody
{
    public string CalcCode { get; set; }

    public string UserCode { get; set; }
    
    public Guid CompanyGuid { get; set; }
}
