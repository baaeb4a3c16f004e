// Stand-in for the phone: the resource ids that an Android build generates for the app, which the app's own
// Resource.Designer.cs (PowerSnap.Resource) derives from. Only the one resource the app names is here.
namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant
    {
        public class Drawable
        {
            public const int appicon_mono = 0x7f080001;
        }
    }
}
