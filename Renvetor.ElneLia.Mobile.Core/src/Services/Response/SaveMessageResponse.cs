/*
 * Message save result that holds only a status string.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class SaveMessageResponse
{
    public string Status { get; set; }
}
