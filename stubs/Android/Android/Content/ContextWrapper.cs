// Stand-in for the phone: a context that takes its resources from the base context it is attached to.
using Android.Content.Res;

namespace Android.Content
{
    public class ContextWrapper : Context
    {
        protected virtual void AttachBaseContext(Context @base)
        {
            Resources = @base.Resources;
        }
    }
}
