/*
 * A status plus the files that agents have shared, reusing FilesSharedInfo.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class TeamsOtpResponse
{
    public string Status { get; set; }

    public List<FilesSharedInfo> FilesSharedInfo { get; set; }
}
