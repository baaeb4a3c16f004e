using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

/// <summary>
/// The input object of a calculator result mail: the inputs, the output as the mail shows it, and the mail itself.
/// </summary>
public class MailInputDetails
{
    public List<InputDataReq> Fields { get; set; }

    public string CalculatorName { get; set; }

    public UserInfoForEmail UserData { get; set; }

    public CalculatorResponseEmail OutputObject { get; set; }

    public string Body { get; set; }

    public string Email { get; set; }

    public string CompanyName { get; set; }

    public string DefaultSub { get; set; }

    public string Subject { get; set; }
}
