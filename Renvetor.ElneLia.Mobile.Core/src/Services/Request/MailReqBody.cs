/*
 * Mail request body that names a company, a calculator and an operation, with InputData carried as
 * one string rather than a typed object.
 */
using Renvetor.ElneLia.Mobile.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class MailReqBody
{
    public string CompanyCode { get; set; }

    public string CalculatorCode { get; set; }

    public string OperationName { get; set; }

    public string InputData { get; set; }
}
