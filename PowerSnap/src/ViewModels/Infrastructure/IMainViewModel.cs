/*
 * Contract for a main view model: a read-only authentication flag plus awaitable start, sleep and
 * resume handlers.
 */
using System.Threading.Tasks;

namespace PowerSnap.ViewModels.Infrastructure;

public interface IMainViewModel
{
    bool IsAuthenticated { get; }
    System.Threading.Tasks.Task OnSleep();
    System.Threading.Tasks.Task OnResume();
    System.Threading.Tasks.Task OnStart();
}
