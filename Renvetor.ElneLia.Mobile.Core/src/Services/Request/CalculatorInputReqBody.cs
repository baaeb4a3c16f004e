/*
 * Request body that names a calculator, company and persona, and carries the user's input as a
 * list of field-value pairs.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class CalculatorInputReqBody
{
    public string CalculatorName { get; set; }
    
    public Guid CompanyGuid { get; set; }
    
    public string CalculatorCode { get; set; }
    
    public string PersonaName { get; set; }
    
    public List<InputDataReq> InputData { get; set; }
}
