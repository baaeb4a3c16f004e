/*
 * Empty subclass that exposes the Android resource designer class in this namespace.
 */
namespace Renvetor.ElneLia.Mobile.Models
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
    }
}
