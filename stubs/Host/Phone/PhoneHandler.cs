// Phone stand-in host: the platform's handler for the app and for its window, as the platform attaches them when the
// app starts and when its window is created. It has no native view; its MauiContext gives the app's elements MAUI's
// services (the animation manager, the services that pages of shell templates are made with).
using Microsoft.Maui.Handlers;

namespace PowerSnap.Host
{
    public class PhoneHandler : ElementHandler<IElement, object>
    {
        public PhoneHandler(IServiceProvider services)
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
