/*
 * Email call result that holds only a status string.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class EmailResponse
{
    public string Status { get; set; }
}
