/*
 * Shell view model whose construction resolves the service base and the main view model from the
 * container and calls the main view model's OnStart.
 */
using Microsoft.Extensions.DependencyInjection;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using System;

namespace PowerSnap.ViewModels.Infrastructure;
public class AppShellViewModel : ViewModelBase
{
    public AppShellViewModel(IServiceProvider provider, IPowerSnapApiServices services, IAppSettings appSettings)
        : base(services, appSettings)
    {

        provider.GetService<IServiceBase>();
        provider.GetService<IMainViewModel>().OnStart();

    }
}
