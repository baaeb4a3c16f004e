// Phone stand-in host: the platform's handler for the app, as the platform attaches it when the app starts. It has no
// native view; its MauiContext gives the app's elements MAUI's services, such as the animation manager.
using Microsoft.Maui.Handlers;

namespace PowerSnap.Host
{
    public class PhoneApplicationHandler : ElementHandler<IApplication, object>
    {
        public PhoneApplicationHandler(IServiceProvider services)
            : base(ElementMapper)
        {
            SetMauiContext(new MauiContext(services));
        }

        protected override object CreatePlatformElement()
        {
            return new object();
        }
    }
}
