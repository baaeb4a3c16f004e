/*
 * Shows and hides one popup spinner page through the Mopup service. The page is kept in a field so
 * that repeated ShowLoading calls do not stack spinners. HideLoading removes that exact page,
 * while CloseLoading pops the top popup and moves itself onto the main thread. Both hide paths
 * clear the stored state even when the popup call throws, so a later ShowLoading can start fresh.
 */
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ELLETEC.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Shared.Controls;

namespace Renvetor.ElneLia.Mobile.Shared.Services;

public class ProgressSpinner : IProgressSpinner
{
    private ProgressSpinnerPage _spinnerPageInstance;
    private bool _isSpinning = false;

    public string CurrentUri { get; set; }

    public void HideLoading()
    {
        // The work is queued on the main thread, so the method returns before the page is removed.
        ThreadingHelpers.InvokeOnMainThread(async () =>
        {
            try
            {
                if (_spinnerPageInstance != null)
                {
                    await MopupService.Instance.RemovePageAsync(_spinnerPageInstance, true);
                    _spinnerPageInstance = null;
                    _isSpinning = false;
                }
            }
            catch
            {
                // The state is cleared on failure too, otherwise the null guard in ShowLoading
                // would block every later spinner.
                _spinnerPageInstance = null;
                _isSpinning = false;
            }
        });
    }

    public void ShowLoading(bool isCancellable = false)
    {
        ThreadingHelpers.InvokeOnMainThread(async () =>
        {
            // A call made while a spinner is shown does nothing, so its isCancellable value is
            // ignored.
            if (_spinnerPageInstance == null)
            {
                // The field is set before the push is awaited, so a HideLoading that runs during
                // the push still finds the page.
                _spinnerPageInstance = new ProgressSpinnerPage(isCancellable);
                _isSpinning = true;
                await MopupService.Instance.PushAsync(_spinnerPageInstance, true);
            }
        });
    }

    public async Task CloseLoading()
    {
        try
        {
            if (MainThread.IsMainThread)
            {
                if (_spinnerPageInstance != null && _isSpinning)
                {
                    // PopAsync removes whatever popup is on top, which may not be the spinner.
                    await MopupService.Instance.PopAsync(true);
                }

                _spinnerPageInstance = null;
                _isSpinning = false;
            }
            else
            {
                // The method runs itself again on the main thread, where the first branch then
                // does the work.
                await MainThread.InvokeOnMainThreadAsync(CloseLoading);
            }
        }
        catch
        {
            _spinnerPageInstance = null;
            _isSpinning = false;
        }
    }
}
