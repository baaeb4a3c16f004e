/*
 * The middle layer, holding an UpdateStatusResponse under Body.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class UpdateStatusMessage
{
    public UpdateStatusResponse Body { get; set; }
}
