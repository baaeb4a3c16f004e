/*
 * Re-exposes the Android resource designer class under this namespace, adding no members.
 */
namespace Renvetor.ElneLia.Mobile.Helpers
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
    }
}
