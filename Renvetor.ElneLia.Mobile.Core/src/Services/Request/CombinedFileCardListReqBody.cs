/*
 * Request body for a list of file cards, filtered by status and date, with its shared-file entries
 * reusing the response-side FilesSharedInfo type.
 */
using Renvetor.ElneLia.Mobile.Core.Services.Response;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class CombinedFileCardListReqBody
{
    public string MobileNumber { get; set; }

    public string Status { get; set; }

    public string DateFilter { get; set; }

    public bool IsShared { get; set; }

    public List<FilesSharedInfo> SharedFilesRequestData { get; set; }
}
