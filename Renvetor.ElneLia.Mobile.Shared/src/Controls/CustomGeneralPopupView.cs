/*
 * A popup page carrying a completion source made in its constructor, so callers can await a result
 * of type T.
 */
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls;

public class CustomGeneralPopupView<T> : PopupPage
{
    /// <summary>
    /// Reads the current source each time, so replacing the settable source changes which task
    /// callers see.
    /// </summary>
    public Task<T> PageClosingTask => PageClosingTaskCompletionSource.Task;

    public TaskCompletionSource<T> PageClosingTaskCompletionSource { get; set; }

    public CustomGeneralPopupView()
    {
        PageClosingTaskCompletionSource = new TaskCompletionSource<T>();
    }
}
