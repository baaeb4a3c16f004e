using _Microsoft.Android.Resource.Designer;

namespace PowerSnap
{
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {

    }
}
