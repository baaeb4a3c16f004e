using Microsoft.Maui.Controls.Xaml;
using PowerSnap.Infrastructure;
using PowerSnap.ViewModels;
using Microsoft.Maui.Devices;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Microsoft.Maui.Controls;
using System;
using System.Linq;

namespace PowerSnap.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SampleQuoteOutputPage : BaseContentPage
{
    public SampleQuoteOutputPage()
    {
        InitializeComponent();

        Shell.SetTabBarIsVisible(this, false);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        //For IOS when exiting the app the quote is still on the screen. This is not what we should do. IOS has limitations on putting this effect in the app
        //for controlling things at a global level. Closes the page automatically to avoid the quote appearing.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                if (Navigation.NavigationStack.Contains(this))
                    await Shell.Current.GoToAsync("..");
            });

        }
    }

    private async void BackTapped(object sender, TappedEventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }
}
