/*
 * Gives views one property per page view model, each resolving that view model through
 * ServiceHelper on every read, and registers Shell navigation routes for the pages. RegisterRoutes
 * feeds each page type to RegisterRoute, which takes the route name from the type's simple name
 * and clears any earlier registration under that name. It then registers the route and resolves
 * the page from the container. Route names therefore match the strings passed to navigation, such
 * as "VerifyOtpPage".
 */
using Microsoft.Extensions.DependencyInjection;
using PowerSnap.Helpers;
using PowerSnap.ViewModels.ChatBot;
using Renvetor.ELLETEC.Mobile.Core.Helpers;

namespace PowerSnap.ViewModels.Infrastructure;
public class ViewModelLocator
{
    static ViewModelLocator()

    {

    }

    /// <summary>
    /// Resolved anew from ServiceHelper on each get; whether that yields a shared or a fresh
    /// instance depends on how the type was registered in the container.
    /// </summary>
    public AppShellViewModel AppShell => ServiceHelper.GetService<AppShellViewModel>();

    // Add your ViewModels below
    public LoginPageViewModel LoginPage => ServiceHelper.GetService<LoginPageViewModel>();
    public ProfilePageViewModel ProfilePage => ServiceHelper.GetService<ProfilePageViewModel>();
    public CompanyListPageViewModel CompanyListPage => ServiceHelper.GetService<CompanyListPageViewModel>();

    public InputPageViewModel InputPage => ServiceHelper.GetService<InputPageViewModel>();
    public SetCommissionPageViewModel SetCommissionPage => ServiceHelper.GetService<SetCommissionPageViewModel>();
    public CalculatorOutputPageViewModel CalculatorOutputPage => ServiceHelper.GetService<CalculatorOutputPageViewModel>();
    public StaticCalcOutputPageViewModel StaticCalcOutputPage => ServiceHelper.GetService<StaticCalcOutputPageViewModel>();
    public DashBoardPageViewModel DashBoardPage => ServiceHelper.GetService<DashBoardPageViewModel>();
    public ProfilePhotoEditPageViewModel ProfilePhotoEditPage => ServiceHelper.GetService<ProfilePhotoEditPageViewModel>();
   
    public LoginConfirmationPageViewModel LoginConfirmationPage => ServiceHelper.GetService<LoginConfirmationPageViewModel>();

    public FileCardOutputPageViewModel FileCardOutputPage => ServiceHelper.GetService<FileCardOutputPageViewModel>();

    public FileCardSharePageViewModel FileCardSharePage => ServiceHelper.GetService<FileCardSharePageViewModel>();
    
    public VerifyOtpPageViewModel VerifyOtpPage => ServiceHelper.GetService<VerifyOtpPageViewModel>();

    public LoginNewUserPageViewModel LoginNewUserPage => ServiceHelper.GetService<LoginNewUserPageViewModel>();

    public EmailQuotePageViewModel EmailQuotePage => ServiceHelper.GetService<EmailQuotePageViewModel>();
    public ChatBotPageViewModel ChatBotPage => ServiceHelper.GetService<ChatBotPageViewModel>();

    public ChatbotPdfViewerViewModel PDFViewerViewModel => ServiceHelper.GetService<ChatbotPdfViewerViewModel>();
    public AppRatingViewModel AppRatingPage => ServiceHelper.GetService<AppRatingViewModel>();
    public AddTeamMatePageViewModel AddTeamMatePage => ServiceHelper.GetService<AddTeamMatePageViewModel>();
    public TeamsScreenViewModel TeamsScreen => ServiceHelper.GetService<TeamsScreenViewModel>();
    public WelcomeLaunchPageViewModel WelcomeLaunchPage => ServiceHelper.GetService<WelcomeLaunchPageViewModel>();

    public AdditionalDocsPageViewModel AdditionalDocsPage => ServiceHelper.GetService<AdditionalDocsPageViewModel>();

    public AboutPageViewModel AboutPage => ServiceHelper.GetService<AboutPageViewModel>();

    public SendUsFeedbackPageViewModel SendUsFeedbackPage => ServiceHelper.GetService<SendUsFeedbackPageViewModel>();

    public PrivacyTouPageViewModel PrivacyTOUPage => ServiceHelper.GetService<PrivacyTouPageViewModel>();
    public NotificationSettingsPageViewModel NotificationSettingsPage => ServiceHelper.GetService<NotificationSettingsPageViewModel>();
    public CompareCalculatorOutputPageViewModel CompareCalculatorOutputPage => ServiceHelper.GetService<CompareCalculatorOutputPageViewModel>();
    /// <summary>
    /// Only the page types listed here get routes; a new page needs its own RegisterRoute line
    /// here, apart from any view model property added above.
    /// </summary>
    public static void RegisterRoutes()
    {
        RegisterRoute<Views.LoginPage>();
        RegisterRoute<Views.CompanyListPage>();
        RegisterRoute<Views.ProfilePage>();
        RegisterRoute<Views.ProfilePhotoEditPage>();
        RegisterRoute<Views.InputPage>();
        RegisterRoute<Views.StaticCalcOutputPage>();
        RegisterRoute<Views.SetCommissionPage>();
        RegisterRoute<Views.CalculatorOutputPage>();
        RegisterRoute<Views.DashBoardPage>();
        RegisterRoute<Views.AdditionalDocsPage>();
        RegisterRoute<Views.AboutPage>();
        RegisterRoute<Views.SendUsFeedbackPage>();
        RegisterRoute<Views.SampleQuoteOutputPage>();
        RegisterRoute<Views.PrivacyTOUPage>();
        RegisterRoute<Views.EmailQuotePage>();
        RegisterRoute<Views.FileCardOutputPage>();
        RegisterRoute<Views.FileCardSharePage>();
        RegisterRoute<Views.NotificationSettingsPage>();
        RegisterRoute<Views.LoginConfirmationPage>();
        RegisterRoute<Views.LoginNewUserPage>();
        RegisterRoute<Views.VerifyOtpPage>();
        RegisterRoute<Views.CompareCalculatorOutputPage>();
        RegisterRoute<Views.TeamsScreen>();
        RegisterRoute<Views.WelcomeLaunchPage>();
        RegisterRoute<Views.AddTeamMatePage>();
    }

    ///<summary>
    /// Registers a dynamic route for the page using <see cref="Shell.RegisterRoute" />
    /// </summary>
    public static void RegisterRoute<TPage>() where TPage : class
    {
        // The route name is the class name without its namespace: Views.VerifyOtpPage becomes
        // "VerifyOtpPage", the string WelcomeLaunchPageViewModel navigates to.
        var pageName = typeof(TPage).Name;
        // Clears any route already stored under this name before registering, so each call starts
        // from the same state for that page.
        Microsoft.Maui.Controls.Routing.UnRegisterRoute(pageName);
        // DashBoardPage gets no registration here, so only the unregistration above takes effect
        // for it.
        if (pageName == "DashBoardPage")
        {
            // The shell's own dashboard item already has this route: registering it again made every page two deep over the
            // dashboard ambiguous to go back from.
        }
        else if (pageName == "ProfilePage") 
        {
            // ProfilePage gets a fixed absolute route beneath root, authsection and auth instead
            // of its bare name, so navigation to it targets that path within the shell hierarchy.
            Microsoft.Maui.Controls.Routing.RegisterRoute("//root/authsection/auth/profilepage", typeof(Views.ProfilePage));
        }
        else
        {
            // All other pages are registered under their bare name as relative routes, pushed onto
            // the current navigation stack when navigated to.
            Microsoft.Maui.Controls.Routing.RegisterRoute(pageName, typeof(TPage));
        }
        
        ServiceHelper.GetService<TPage>(); // Create instance now for DI scope
    }
}
