// Stand-in for the phone: a background service.
using Android.Content;

namespace Android.App
{
    public class Service : ContextWrapper
    {
    }
}
