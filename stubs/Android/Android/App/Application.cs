// Stand-in for the phone: the application object; Application.Context is the phone's application context.
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        private static Context _context;

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// The running application, or the phone's plain context before one is created.
        /// </summary>
        public static Context Context => _context ??= new Context();

        public virtual void OnCreate()
        {
        }

        internal void Attach(Context context)
        {
            AttachBaseContext(context);
            _context = this;
        }
    }
}
