/*
 * A status-only item; UpdateStatusResponse returns a list of these.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class Response
{
    public string Status { get; set; }
}
