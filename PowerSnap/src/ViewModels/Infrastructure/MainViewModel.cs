/*
 * Application-level view model whose sleep, resume and start hooks each return an already
 * completed task, so callers awaiting them continue at once with no work done.
 */
using PowerSnap.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Validation;
using Renvetor.ElneLia.Mobile.Core.Interfaces;

namespace PowerSnap.ViewModels.Infrastructure;

public class MainViewModel : ValidatableBindableBase, IMainViewModel
{
    public bool IsAuthenticated { get; }

    public Task OnSleep()
    {
        return Task.CompletedTask;
    }

    public Task OnResume()
    {
        return Task.CompletedTask;
    }

    public Task OnStart()
    {
        return Task.CompletedTask;
    }
}
