/*
 * Carries a list of companies alongside the same app info that CompanyDetailsResponse returns.
 */
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class CompanyListResponse
{
    public CompanyInfo AppInfo { get; set; }

    public List<Company> CompanyList { get; set; }
}
