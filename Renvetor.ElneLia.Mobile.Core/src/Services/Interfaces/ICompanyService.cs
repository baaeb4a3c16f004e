/*
 * Declares fetching the company list, with an isCached flag, and fetching one company's details.
 */
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    public interface ICompanyService
    {
        Task<ServiceResponse<(CompanyListResponse companyListResponse, bool isCached)>> GetCompanyList();
       
        /// <summary>
        /// userCode and userId default to null and firstCallFlag defaults to "Y", so a caller can
        /// pass only the company and device arguments.
        /// </summary>
        Task<ServiceResponse<Company>> GetCompanyDetails(Guid companyGUID
            , string companyCode, string deviceType, string deviceDensity, string userCode = null, string userId = null, string firstCallFlag = "Y");
    }
}
