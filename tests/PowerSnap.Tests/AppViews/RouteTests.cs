using Android.App;
using Android.Content;
using PowerSnap.Host;
using PowerSnap.Infrastructure;
using PowerSnap.Views;

namespace PowerSnap.Tests.AppViews;

/// <summary>
/// Every route that AppShell and ViewModelLocator.RegisterRoutes name opens a page bound to its view model.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class RouteTests
{
    [Fact]
    public void Every_registered_route_opens_its_page_with_the_view_model_from_the_Locator()
    {
        var routes = new[]
        {
            "LoginPage", "CompanyListPage", "ProfilePhotoEditPage", "InputPage", "StaticCalcOutputPage", "SetCommissionPage",
            "CalculatorOutputPage", "AdditionalDocsPage", "AboutPage", "SendUsFeedbackPage", "SampleQuoteOutputPage",
            "PrivacyTOUPage", "EmailQuotePage", "FileCardOutputPage", "FileCardSharePage", "NotificationSettingsPage",
            "LoginConfirmationPage", "LoginNewUserPage", "VerifyOtpPage", "CompareCalculatorOutputPage", "TeamsScreen",
            "WelcomeLaunchPage", "AddTeamMatePage", "//root/authsection/auth/profilepage"
        };
        Phone.Start();

        Phone.Run(() =>
        {
            // Start the app as the phone does: the application, then the launcher activity, whose start creates the window.
            var instrumentation = new Instrumentation();
            var application = Instrumentation.NewApplication(typeof(MainApplication), Android.App.Application.Context);
            instrumentation.CallApplicationOnCreate(application);
            instrumentation.CallActivityOnCreate(instrumentation.NewActivity(typeof(MainActivity), application, new Intent()), null);
            var services = IPlatformApplication.Current.Services;

            Assert.IsType<LoginPage>(((ShellContent)Shell.Current.CurrentItem.CurrentItem.CurrentItem).ContentTemplate.CreateContent());
            foreach (var route in routes)
            {
                var page = Assert.IsAssignableFrom<BaseContentPage>(Routing.GetOrCreateContent(route, services));
                Assert.NotNull(page.Content);
                // The sample quote shows the dashboard's sample; every other page has a view model of its own name.
                var expected = page is SampleQuoteOutputPage ? "DashBoardPageViewModel" : page.GetType().Name + "ViewModel";
                Assert.Equal(expected, page.BindingContext?.GetType().Name, ignoreCase: true);
            }
        });
    }
}
