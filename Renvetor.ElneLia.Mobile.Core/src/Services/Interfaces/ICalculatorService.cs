/*
 * Declares calculator operations: loading a calculator's controls and state list, loading
 * additional controls by code, and running a calculation.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    using Renvetor.ELLETEC.RestClient.Models;
    using Renvetor.ElneLia.Mobile.Core.Services.Request;
    using Renvetor.ElneLia.Mobile.Core.Services.Response;
    using Renvetor.ElneLia.Mobile.Models.Models;

    public interface ICalculatorService
    {
        /// <summary>
        /// The result tuple carries three lists: the main controls, the additional controls and the
        /// available States.
        /// </summary>
        Task<ServiceResponse<(List<CalculatorControl> calculatorControls, List<CalculatorControl> additionalControls, List<States> states)>> GetCalculatorDetails(Guid companyGuid, string companyCode, string calcCode, string deviceDensity, string deviceType, string userCode, string userId);

        Task<ServiceResponse<List<CalculatorControl>>> GetAdditionalCalculatorDetails(string calcCode);

        /// <summary>
        /// The calculation output comes back in a tuple next to an Error.
        /// </summary>
        Task<ServiceResponse<(CalculatorOutputResponse calculatorOutput, Error error)>> DoCalculate(Guid companyGuid, List<InputDataReq> inputDataReq, Dictionary<string, string> calcValues);
    }
}
