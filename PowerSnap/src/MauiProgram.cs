using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using PowerSnap.Controls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
#if ANDROID
using PowerSnap.Platforms.Renderer;
#endif
using Microsoft.Extensions.Configuration;
#if ANDROID
using Microsoft.Maui.Controls.Compatibility.Hosting;
#endif
using Microsoft.Maui.Platform;
using PowerSnap.Helpers;
using PowerSnap.Helpers.Auth;
using PowerSnap.Interfaces;
using PowerSnap.Platforms;
using PowerSnap.Services;
using PowerSnap.ViewModels;
using PowerSnap.ViewModels.ChatBot;
using PowerSnap.ViewModels.Infrastructure;
using Renvetor.ELLETEC.Core.Interface;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ELLETEC.Mobile.Core.Services;
using Renvetor.ELLETEC.RestClient.Services;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Models;
using Renvetor.ElneLia.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Helpers;
using Renvetor.ElneLia.Mobile.Shared.Providers;

namespace PowerSnap
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .ConfigureFonts(fonts =>
                {
                    fonts.AddFont("FontAwesome5Brands.otf", "FontAwesome5Brands");
                    fonts.AddFont("FontAwesome5Regular.otf", "FontAwesome5Regular");
                    fonts.AddFont("FontAwesome5Solid.otf", "FontAwesome5Solid");
                })
                .ConfigureMauiHandlers(handlers =>
                {
#if ANDROID
                    handlers.AddCompatibilityRenderer(typeof(CustomPicker), typeof(CustomPickerHandler));
                    handlers.AddCompatibilityRenderer(typeof(Renvetor.ElneLia.Mobile.Shared.Renderers.BorderlessEntry), typeof(BorderlessEntryRenderer));
                    handlers.AddHandler(typeof(CompanyAreaFrame), typeof(CompanyAreaFrameRenderer));
                    handlers.AddHandler(typeof(Renvetor.ElneLia.Mobile.Shared.Controls.CustomShadowFrame), typeof(CustomShadowFrameRenderer));
                    handlers.AddHandler(typeof(Renvetor.ElneLia.Mobile.Shared.Controls.BorderLessCustomEntry), typeof(BorderLessCustomEntryRenderer));
                    handlers.AddHandler(typeof(PowerSnap.Controls.ShadowFrame), typeof(ShadowFrameRenderer));
                    handlers.AddHandler(typeof(Renvetor.ElneLia.Mobile.Shared.Controls.CustomFrame), typeof(PowerSnap.Platforms.CustomFrameRenderer));
#endif
                });

#if ANDROID
            Microsoft.Maui.Handlers.DatePickerHandler.Mapper.AppendToMapping("CustomDatePicker", (handler, view) =>
            {
                if (view is not PowerSnap.Controls.CustomDatePicker datepicker)
                    return;
                datepicker.DateSelected += (sender, arg) =>
                {
                    datepicker.DateSelectedCommand.Execute(datepicker.Date.ToShortDateString());
                };
            });

            Microsoft.Maui.Handlers.EditorHandler.Mapper.AppendToMapping("NoUnderline", (handler, view) =>
            {
                handler.PlatformView.SetBackgroundColor(Microsoft.Maui.Graphics.Colors.Transparent.ToPlatform());
            });

            Microsoft.Maui.Handlers.SearchBarHandler.Mapper.AppendToMapping("SearchBarMaxWidth", (handler, control) =>
            {
                handler.PlatformView.MaxWidth = int.MaxValue;
            });

            Microsoft.Maui.Handlers.EditorHandler.Mapper.AppendToMapping("TransparentTint", (handler, control) =>
            {
                handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid(Microsoft.Maui.Graphics.Colors.Transparent));
            });
#endif

            builder.ConfigureEffects(effects =>
            {
#if ANDROID
                effects.Add<PowerSnap.Controls.CommonTouchEffect, PowerSnap.Platforms.TouchEffect> ();
#endif
            });

            builder.ConfigureMauiHandlers(handlers =>
            {
#if ANDROID
                handlers.AddCompatibilityRenderer(typeof(Renvetor.ElneLia.Mobile.Shared.Controls.PdfView), typeof(PowerSnap.Platforms.PdfViewRenderer));
#endif
            });

            builder.RegisterCommonServices();
            builder.RegisterAppServices();

            return builder.Build();
        }

        /// <summary>
        /// The settings, the REST client, the cache, the API services and every view model and page that something
        /// resolves.
        /// </summary>
        private static MauiAppBuilder RegisterAppServices(this MauiAppBuilder builder)
        {
            var services = builder.Services;

            using (var settingsStream = typeof(MauiProgram).Assembly.GetManifestResourceStream("PowerSnap.appsettings.json"))
            {
                services.AddSingleton<IAppSettings>(AppSettingsLoader.Load(settingsStream));
            }

            // Every service passes its full URL, so the URLs are not rewritten and no API configuration is needed.
            services.AddSingleton<IRestConfiguration>(new RestConfiguration { UrlRewriteProvider = new UrlRewriteProvider(null) });
            services.AddSingleton<IRestClient>(provider => new RestClient(provider.GetRequiredService<IRestConfiguration>()));
            // The cached session state of the last run is read back before anything uses it.
            services.AddSingleton<IAppCacheService<ClientState>>(provider =>
            {
                var appCache = new AppCacheService(Constants.AppCacheFileName);
                appCache.Restore().GetAwaiter().GetResult();
                return appCache;
            });

            services.AddSingleton<IUserService, UserService>();
            services.AddSingleton<ICompanyService, CompanyService>();
            services.AddSingleton<ICalculatorService, CalculatorService>();
            services.AddSingleton<IFileService, FileService>();
            services.AddSingleton<ILoginService, LoginService>();
            services.AddSingleton<IOtpService, OtpService>();
            services.AddSingleton<IChatBotService, ChatBotService>();
            services.AddSingleton<IAppRatingService, AppRatingService>();
            services.AddSingleton<ITeamsService, TeamsService>();
            services.AddSingleton<IQuoteService, QuoteService>();
            services.AddSingleton<PowerSnapApiServices>();
            services.AddSingleton<IPowerSnapApiServices>(provider => provider.GetRequiredService<PowerSnapApiServices>());
            services.AddSingleton<IServiceBase>(provider => provider.GetRequiredService<PowerSnapApiServices>());

            services.AddSingleton<IErrorService, ErrorService>();
            services.AddSingleton<IAnalyticsService, AnalyticsService>();
            services.AddSingleton<IAppLogger, AppLogger>();
            services.AddSingleton<ILogger>(provider => provider.GetRequiredService<IAppLogger>());
            services.AddSingleton<IAuthManager, AuthManager>();
            services.AddSingleton<ILoginHelper, LoginHelper>();
            services.AddSingleton<AuthClient>();
            services.AddSingleton<ILoginProvider, LoginProvider>();
            services.AddSingleton<IMainViewModel, MainViewModel>();

            // One instance of each view model: the pages bind to the Locator's and navigation hands values to the same.
            services.AddSingleton<AppShellViewModel>();
            services.AddSingleton<LoginPageViewModel>();
            services.AddSingleton<ProfilePageViewModel>();
            services.AddSingleton<CompanyListPageViewModel>();
            services.AddSingleton<InputPageViewModel>();
            services.AddSingleton<SetCommissionPageViewModel>();
            services.AddSingleton<CalculatorOutputPageViewModel>();
            services.AddSingleton<StaticCalcOutputPageViewModel>();
            services.AddSingleton<DashBoardPageViewModel>();
            services.AddSingleton<ProfilePhotoEditPageViewModel>();
            services.AddSingleton<LoginConfirmationPageViewModel>();
            services.AddSingleton<FileCardOutputPageViewModel>();
            services.AddSingleton<FileCardSharePageViewModel>();
            services.AddSingleton<VerifyOtpPageViewModel>();
            services.AddSingleton<LoginNewUserPageViewModel>();
            services.AddSingleton<EmailQuotePageViewModel>();
            services.AddTransient<ChatBotPageViewModel>();
            services.AddTransient<ChatbotPdfViewerViewModel>();
            services.AddSingleton<AppRatingViewModel>();
            services.AddSingleton<AddTeamMatePageViewModel>();
            services.AddSingleton<TeamsScreenViewModel>();
            services.AddSingleton<WelcomeLaunchPageViewModel>();
            services.AddSingleton<AdditionalDocsPageViewModel>();
            services.AddSingleton<AboutPageViewModel>();
            services.AddSingleton<SendUsFeedbackPageViewModel>();
            services.AddSingleton<PrivacyTouPageViewModel>();
            services.AddSingleton<NotificationSettingsPageViewModel>();
            services.AddSingleton<CompareCalculatorOutputPageViewModel>();

            // The pages that ViewModelLocator.RegisterRoutes routes.
            services.AddTransient<Views.LoginPage>();
            services.AddTransient<Views.CompanyListPage>();
            services.AddTransient<Views.ProfilePage>();
            services.AddTransient<Views.ProfilePhotoEditPage>();
            services.AddTransient<Views.InputPage>();
            services.AddTransient<Views.StaticCalcOutputPage>();
            services.AddTransient<Views.SetCommissionPage>();
            services.AddTransient<Views.CalculatorOutputPage>();
            services.AddTransient<Views.DashBoardPage>();
            services.AddTransient<Views.AdditionalDocsPage>();
            services.AddTransient<Views.AboutPage>();
            services.AddTransient<Views.SendUsFeedbackPage>();
            services.AddTransient<Views.SampleQuoteOutputPage>();
            services.AddTransient<Views.PrivacyTOUPage>();
            services.AddTransient<Views.EmailQuotePage>();
            services.AddTransient<Views.FileCardOutputPage>();
            services.AddTransient<Views.FileCardSharePage>();
            services.AddTransient<Views.NotificationSettingsPage>();
            services.AddTransient<Views.LoginConfirmationPage>();
            services.AddTransient<Views.LoginNewUserPage>();
            services.AddTransient<Views.VerifyOtpPage>();
            services.AddTransient<Views.CompareCalculatorOutputPage>();
            services.AddTransient<Views.TeamsScreen>();
            services.AddTransient<Views.WelcomeLaunchPage>();
            services.AddTransient<Views.AddTeamMatePage>();

            return builder;
        }
    }
}
