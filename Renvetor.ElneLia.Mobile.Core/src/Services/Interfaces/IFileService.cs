/*
 * Declares file-card operations: listing files, fetching one file's detail, stamping the
 * last-viewed time, badge totals, and reading, saving and marking messages. Most methods take the
 * User, device density and type, and often an access token and tenant type. Each returns a
 * ServiceResponse wrapping a tuple.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    using Renvetor.ELLETEC.RestClient.Models;
    using Renvetor.ElneLia.Mobile.Core.Services.Request;
    using Renvetor.ElneLia.Mobile.Core.Services.Response;
    using Renvetor.ElneLia.Mobile.Models;
    using Renvetor.ElneLia.Mobile.Models.Models;

    public interface IFileService
    {
        /// <summary>
        /// sharedFilesRequestData carries the shared-file information sent along with the status,
        /// period and isShared filters.
        /// </summary>
        Task<ServiceResponse<(List<FileCardListResponse> files, Error error)>> GetCombinedFiles(string status, string period, bool isShared, string accessToken, string tenantType, User user, List<FilesSharedInfo> sharedFilesRequestData);

        Task<ServiceResponse<(FileCardDetailResponse fileCardDetail, Error error)>> GetFileCardDetail(string orderRefNum, string requestorType, string accessToken, string tenantType, string deviceDensity, string deviceType, User user);

        /// <summary>
        /// Reports its outcome as an isSuccess flag and a message rather than an Error.
        /// </summary>
        Task<ServiceResponse<(bool isSuccess, string message)>> UpdateLastViewedDateTime(string orderRefNum, string viewedTab, string fileViewedTime, string deviceDensity, string deviceType, User user);

        Task<ServiceResponse<(TotalBadgeCountResponse totalBadgeCount, Error error)>> GetTotalBadgeCountByUser(string deviceDensity, string deviceType, User user);

        Task<ServiceResponse<(IndividualMessageResponse msgResponse, Error error)>> GetIndividualMessageDetails(IndividualMessageReqBody individualMessageReqBody, string deviceDensity, string deviceType, User user, string accessToken, string tenantType);

        Task<ServiceResponse<(SaveMessageResponse saveMsgResponse, Error error)>> SaveFileMessage(SaveMsgReqBody saveMsg, string deviceDensity, string deviceType, User user, string accessToken, string tenantType);
        /// <summary>
        /// Unlike the other methods here, this takes userCode, userId and companyCode strings
        /// instead of a User, and no access token or tenant type.
        /// </summary>
        Task<ServiceResponse<(UpdateMsgReadStatusResponse updateMessageResponse, Error error)>> UpdateMessageReadStatus(string conversationId, string deviceDensity, string deviceType, string userCode, string userId, string companyCode);
    }
}
