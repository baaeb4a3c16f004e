/*
 * Device id save result that holds only a status string.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class SaveDeviceIdResponse
{
    public string Status { get; set; }
}
