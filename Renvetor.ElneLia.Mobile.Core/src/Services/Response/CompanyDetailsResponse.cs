/*
 * Company details response: the app info lists plus one Company record.
 */
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class CompanyDetailsResponse
{
    public CompanyInfo AppInfo { get; set; }

    public Company CompanyDetail { get; set; }

}
