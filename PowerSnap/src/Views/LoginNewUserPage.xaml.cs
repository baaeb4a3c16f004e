/*
 * Code-behind for a new-user login page that uses the injected view model as its binding context.
 */
using PowerSnap.ViewModels;
using System.ComponentModel;

namespace PowerSnap.Views;

public partial class LoginNewUserPage
{
    public LoginNewUserPage(LoginNewUserPageViewModel loginNewUserPageViewModel)
    {
        InitializeComponent();
        BindingContext = loginNewUserPageViewModel;
    }

    private void ScrollVw_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // On iOS only, any property change on ScrollVw forces its size to be measured again.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            ((IView)ScrollVw)?.InvalidateMeasure();
        }
    }
}
