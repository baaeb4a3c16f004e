/*
 * Backs a page that shows a titled web document. Navigation supplies the title and address through
 * ApplyQueryAttributes, the properties notify bound views when they change, and the back command
 * pops the page registered as PrivacyTOUPage on the main thread.
 */
using Microsoft.Maui.Controls;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PowerSnap.ViewModels;

public class PrivacyTouPageViewModel : ViewModelBase, IQueryAttributable
{
    private string _pageTitle;

    public string PageTitle
    {
        get { return _pageTitle; }
        set
        {
            // The ordinal comparison means only an exact text change, case included, raises
            // PropertyChanged; two nulls count as equal.
            if (string.Equals(_pageTitle, value, StringComparison.Ordinal)) return;
            _pageTitle = value;
            RaisePropertyChanged(nameof(PageTitle));
        }
    }
    private string _sourceUrl;

    public string SourceUrl
    {
        get { return _sourceUrl; }
        set
        {
            if (string.Equals(_sourceUrl, value, StringComparison.Ordinal)) return;
            _sourceUrl = value;
            RaisePropertyChanged(nameof(SourceUrl));
        }
    }

    private CustomDelegateTimerCommand _goToPreviousPageCommand;

    public CustomDelegateTimerCommand GoToPreviousPageCommand
    {
        get
        {
            return this._goToPreviousPageCommand;
        }
        set
        {
            if (object.Equals((object)this._goToPreviousPageCommand, (object)value))
                return;
            this._goToPreviousPageCommand = value;
            this.RaisePropertyChanged(nameof(GoToPreviousPageCommand));
        }
    }
    public PrivacyTouPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
    {
        // The command can always run, has no extra callbacks, and calls GoToPreviousPageTapped.
        this.GoToPreviousPageCommand = new CustomDelegateTimerCommand((Func<Task>)(() => this.GoToPreviousPageTapped()), (Func<bool>)(() => true), (Action)null, (Action<object>)null);
    }

    public Task GoToPreviousPageTapped()
    {
        // The pop is queued to the main thread and not awaited, so the returned task completes
        // before navigation finishes.
        ThreadingHelpers.InvokeOnMainThread((Action)(async () => await this.AppNavigationService.PopAsync("PrivacyTOUPage")));
        return Task.CompletedTask;
    }
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query != null && query.Count > 0)
        {
            // Both keys must be present and hold strings or null, or the lookup or cast throws;
            // clearing the dictionary afterwards stops the values from being applied again.
            PageTitle = (string)query[nameof(PageTitle)];
            SourceUrl = (string)query[nameof(SourceUrl)];
            query.Clear();
        }
    }


}
