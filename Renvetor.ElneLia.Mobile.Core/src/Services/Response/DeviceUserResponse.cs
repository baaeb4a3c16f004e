/*
 * User code, user id and phone number returned for a device user, all as strings.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class DeviceUserResponse
{
    public string UserCode { get; set; }
    
    public string UserId { get; set; }
    
    public string PhoneNo { get; set; }
}
