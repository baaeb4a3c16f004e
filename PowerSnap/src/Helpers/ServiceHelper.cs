using Microsoft.Maui;
using Microsoft.Extensions.DependencyInjection;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ELLETEC.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Shared.Services;

namespace PowerSnap.Helpers;

public static class ServiceHelper
{
    public static TService GetService<TService>()
        => Current.GetService<TService>();

    public static MauiAppBuilder RegisterCommonServices(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<INavigationService, NavigationService>();
        builder.Services.AddSingleton<IPopupInputService, PopupInputService>();
        builder.Services.AddSingleton<IProgressSpinner, ProgressSpinner>();
        builder.Services.AddTransient<IInitialiserService, InitialiserService>();

        return builder;
    }

    private static IServiceProvider Current =>
#if WINDOWS10_0_17763_0_OR_GREATER
        Microsoft.UI.Xaml.Application.Current.GetServiceProvider();
#elif ANDROID
    MauiApplication.Current.Services;
#else
        IPlatformApplication.Current.Services;
#endif
}
