/*
 * Company request body. CompanyGUID has an internal setter, so only code in this assembly can
 * assign it, and System.Text.Json skips non-public setters when deserializing.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class CompanyReqBody
{
    public string FirstCallFlag { get; set; }

    public string CompanyCode { get; set; }

    public string UserCode { get; set; }

    public Guid CompanyGUID { get; internal set; }
}
