/*
 * Declares saving a chat-bot order, which returns chat-bot data paired with an Error.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    using Renvetor.ELLETEC.RestClient.Models;
    using Renvetor.ElneLia.Mobile.Core.Interfaces;
    using Renvetor.ElneLia.Mobile.Core.Services.Response;
    using Renvetor.ElneLia.Mobile.Models.Models;

    public interface IChatBotService
    {
        /// <summary>
        /// inputstring and calculatorCode are optional and default to null; the call also takes the
        /// services aggregate and the order details.
        /// </summary>
        Task<ServiceResponse<(List<ChatBotDataResponse> chatBotData, Error error)>> SaveBotOrder(IPowerSnapApiServices services, Dictionary<string, string> saveBotOrder, bool isFileUploaded, OrderDetails orderDetail, bool chatCompleted, string inputstring = null, string calculatorCode = null);
    }
}
