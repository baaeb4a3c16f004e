/*
 * Code-behind that hides the tab bar, takes its view model from the binding context and tells it
 * when the page loads and unloads. Back navigation clears the quote data first, and on iOS the
 * page navigates back when it disappears with fewer than two pages on the stack.
 */
using CommunityToolkit.Mvvm.Messaging;
using PowerSnap.Infrastructure;
using PowerSnap.ViewModels;
using Renvetor.ELLETEC.Mobile.Core.Helpers;

namespace PowerSnap.Views;

public partial class CalculatorOutputPage: BaseContentPage
{
    private readonly CalculatorOutputPageViewModel _vm;

    public CalculatorOutputPage()
	{
		InitializeComponent();
		Shell.SetTabBarIsVisible(this, false);
		// The cast assumes the XAML sets a CalculatorOutputPageViewModel as binding context; any
		// other type throws here.
		_vm = (CalculatorOutputPageViewModel)BindingContext;
	}

    protected override bool OnBackButtonPressed()
    {
	    // The quote name is cleared only when the previous page was "dashboardpage"; otherwise it
	    // is kept.
	    _vm.QuoteName = _vm.PreviousPageName == "dashboardpage" ? string.Empty : _vm.QuoteName;
        _vm.Quotes = null;
        _vm.CloneQuotes = null;
        _vm.OnPageUnLoad();
        return base.OnBackButtonPressed();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _vm.OnPageLoad("CalculatorOutputPage");
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (DeviceInfo.Platform == DevicePlatform.iOS && Shell.Current.CurrentPage.Navigation.NavigationStack.Count < 2)
        {
            ThreadingHelpers.InvokeOnMainThreadAsync(async () => { await Shell.Current.GoToAsync(".."); });
        }
        // Removes this page's handler for List<object> messages sent with the "QuotesChatBot"
        // token.
        WeakReferenceMessenger.Default.Unregister<List<object>, string>(this, "QuotesChatBot");
    }

    private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
    {
        if(DeviceInfo.Platform == DevicePlatform.iOS)
        {
            ((IView)scrCalculator).InvalidateMeasure();
        }
    }
}
