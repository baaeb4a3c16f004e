/*
 * The innermost layer: a list of status-only Response items.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class UpdateStatusResponse
{
    public List<Response> Response { get; set; }
}
