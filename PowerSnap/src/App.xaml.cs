/*
 * Holds the app-wide static state that pages and services share, and sets up the app at launch.
 * The constructor stores the API services, then remaps the AutomationId mapping of many MAUI
 * handlers so that on Android each native view with an automation id gets a TestDelegate and a
 * matching content description. It then sets the shell as the main page and applies Android-only
 * window and orientation settings. OnStart relays one message token to another and clears the
 * cached bot messages. OnResume hides the spinner and, on Android, may re-check system animation
 * after an accessibility settings visit and then terminate the app or log in.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using PowerSnap.Controls;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap
{
    public partial class App : Microsoft.Maui.Controls.Application
    {
        /// <summary>
        /// Assigned in the constructor; OnStart and any other caller dereference it, so it must not
        /// be read before the App instance is built.
        /// </summary>
        public static Renvetor.ElneLia.Mobile.Core.Interfaces.IPowerSnapApiServices Services { get; set; }
        /// <summary>
        /// Starts as an empty list, whereas CalculatorInputData and AdditionalUserInputControls
        /// below stay null until something assigns them.
        /// </summary>
        public static List<Quotes> QuotesList { get; set; } = new List<Quotes>();
        public static bool ShellNavigate { get; set; } = true;
        public static bool Background { get; set; } = false;
        public static string OrderRefNum { get; set; } = string.Empty;
        public static string Type { get; set; } = string.Empty;
        public static string RequestorType { get; set; } = string.Empty;
        public static int BadgeCount { get; set; } = 0;
        public static List<CalculatorControl> CalculatorInputData { get; set; } = null;
        public static List<CalculatorControl> AdditionalUserInputControls { get; set; } = null;
        public static string CalculatorName { get; set; } = string.Empty;
        public static string CompanyCode { get; set; } = string.Empty;
        public static Guid CompanyGUID { get; set; } = Guid.Empty;
        public static string CalculatorCode { get; set; } = string.Empty;
        public static string PropertyAddress { get; set; } = string.Empty;
        public static string CalculatorState { get; set; } = string.Empty;
        public static bool IsQuoteChatFlow { get; set; } = false;
        public static bool IsMutipleState { get; set; } = false;

        /// <summary>
        /// On Android the setter stores the mapped name from ParseAndroidDeviceDensity, not the raw
        /// value: setting "2" stores "xhigh" and "1.5" stores "high". On other platforms the given
        /// string is stored unchanged.
        /// </summary>
        public static string DeviceDensity
        {
            get => _deviceDensity;
            set =>
                _deviceDensity = DeviceInfo.Platform == DevicePlatform.Android ? ParseAndroidDeviceDensity(value) : value;
        }
        public static string DeviceType { get; set; }
        public static int TabBarHeightIos { get; private set; }
        public static bool DocLinkReceived { get; set; } 
        public static bool OnCreateComplete { get; set; } 
        public static bool OnAppKilled { get; set; }
        public static int TotalQuoteCount { get; set; } = 0;
        public static bool IsVerifyFromProfileScreen { get; set; } = false;
        public static bool IsFromDashboard { get; set; } = false;
        public static int MaxLimitCount { get; set; } = 0;
        public static int UserAuthenticatedExpiryInMinutes { get; set; } = 0;
        public static bool SetAuthenticatedDate { get; set; } = false;
        public static bool QuotesListScrolled { get; set; } = false;
        public static bool FilesListScrolled { get; set; } = false;
        public static AppRatingConfigDetails AppRatingConfigDetail { get; set; }
        public static bool UserIdSaved { get; set; } = false;
        public static bool SystemAnimationDisabled { get; set; } = false;
        public static bool AccebilitySettingsVisited { get; set; } = false;
        public static Microsoft.Maui.Controls.Entry CurrentEntry { get; set; } = null;
        public static CustomPicker CurrentPicker { get; set; } = null;
        public static bool NotificationNavigation { get; set; } = false;
        public static bool MultipleDeviceCase { get; set; } = false;
        public static bool CompanyChangeViaProfile { get; set; } = false;

        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public static List<string> DynamicPopupVisitedPages { get; set; }

        /// <summary>
        /// The Android package name; the names of the app's preference and cache files start with it.
        /// </summary>
        public static string PackageName { get; } = "renvetor.elletec.calculator.mobile";

        private static string _deviceDensity;
        private readonly IProgressSpinner _spinner;

        /// <summary>
        /// Only "1.5" yields "high". Every other input, including null or an unlisted value such as
        /// "4", falls to the discard arm and yields "xhigh", the same result as the three explicit
        /// arms.
        /// </summary>
        private static string ParseAndroidDeviceDensity(string densityNumber)
        {
            return densityNumber switch
            {
                "1.5" => "high",
                "2" => "xhigh",
                "2.6" => "xhigh",
                "3.5" => "xhigh",
                _ => "xhigh"
            };
        }

        public App(IProgressSpinner spinner, IPowerSnapApiServices services)
        {
            Services = services;
            InitializeComponent();
            // Each ModifyMapping replaces the AutomationId mapping of one handler type with a call
            // to AssignAutomationId. The third lambda parameter, the previous mapping action, is
            // ignored, so the default AutomationId mapping does not run for these handlers. The
            // ViewHandler.ViewMapper entry below covers the base view mapper.
            Microsoft.Maui.Handlers.ScrollViewHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.PageHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.SearchBarHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.ImageButtonHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.EntryHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.EditorHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.ActivityIndicatorHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.DatePickerHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.TabbedViewHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.RadioButtonHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.PickerHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.ContentViewHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.ViewHandler.ViewMapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.LabelHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));
            Microsoft.Maui.Handlers.ButtonHandler.Mapper.ModifyMapping("AutomationId", (handler, view, _) => AssignAutomationId(handler, handler.GetType(), view, view.GetType()));

            MainPage = new AppShell();
            _spinner = spinner;
            // Resize makes the window shrink its layout when the soft keyboard opens on Android.
            if (DeviceInfo.Platform == DevicePlatform.Android)
                Microsoft.Maui.Controls.Application.Current.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);

            // Sends an empty payload under the "OrientationPortrait" token; only Android phones
            // send it, so tablets are not asked for portrait.
            if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Idiom == DeviceIdiom.Phone)
                WeakReferenceMessenger.Default.Send("", "OrientationPortrait");
        }

        /// <summary>
        /// Both types passed in are the objects' own runtime types, taken from the call sites. The
        /// method runs on every mapped handler update, so it must tolerate being called many times
        /// for the same view.
        /// </summary>
        private static void AssignAutomationId(dynamic handler, Type typeOfHandler, dynamic view, Type typeOfView)
        {
            handler = Convert.ChangeType(handler, typeOfHandler);
            view = Convert.ChangeType(view, typeOfView);
            // The as cast yields null when the platform view is not an Android view; in that case
            // the method does nothing.
            var platformView = handler.PlatformView as Android.Views.View;
            if (platformView != null) 
            {
#pragma warning disable CS0618
                // check if the assigned delegate is a TestDelegate as this is application wide and we cannot interefere with third party controls (or Android would crash)
                // get the auotmation id and assign this automation id to the resource id
                if (string.IsNullOrWhiteSpace(view.AutomationId))
                    return;

                // With no delegate or a delegate of another type, a new TestDelegate replaces it.
                // When a TestDelegate is already attached, only its AutomationId is updated, so
                // repeated mapping calls reuse one delegate.
                if (!(AndroidX.Core.View.ViewCompat.GetAccessibilityDelegate(platformView) is TestDelegate))
                    AndroidX.Core.View.ViewCompat.SetAccessibilityDelegate(platformView, new TestDelegate { AutomationId = view.AutomationId });
                else if (AndroidX.Core.View.ViewCompat.GetAccessibilityDelegate(platformView) is TestDelegate testDelegate)
                    testDelegate.AutomationId = view.AutomationId;
#pragma warning restore CS0618
                // Overwrites any existing content description with the automation id for every
                // view that has a non-blank one.
                platformView.ContentDescription = view.AutomationId;
            }
        }

        // Define a helper class that is a MauiAccessibilityDelegateCompat so that we can use that reference for our test
        public class TestDelegate : Microsoft.Maui.Platform.MauiAccessibilityDelegateCompat
        {
            /// <summary>
            /// Settable only from within this assembly; AssignAutomationId is what writes it.
            /// </summary>
            public string AutomationId { get; internal set; }

            public override void OnInitializeAccessibilityNodeInfo(Android.Views.View host, AndroidX.Core.View.Accessibility.AccessibilityNodeInfoCompat info)
            {
                // The base call runs first so MAUI's own node info is filled before the resource
                // name is added.
                base.OnInitializeAccessibilityNodeInfo(host, info);

                // The resource name uses the host's runtime package, not the PackageName property.
                // For package "a.b" and id "SaveButton" it becomes "a.b:id/SaveButton". A blank id
                // leaves the base value untouched.
                if (!string.IsNullOrWhiteSpace(AutomationId))
                 info.ViewIdResourceName = $"{host.Context.PackageName}:id/{AutomationId}";
            }
        }


        /// <summary>
        /// Runs as async void, so any exception from registration or from the cache save is caught
        /// here and written to the console rather than propagated.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                // Registered with this App as the recipient; each message on "NavigatetoAppxaml"
                // is forwarded as an empty payload on "NavigatetoFilePage".
                WeakReferenceMessenger.Default.Register<App, string>(this, "NavigatetoAppxaml", (sender, arg) =>
                {
                    WeakReferenceMessenger.Default.Send("", "NavigatetoFilePage");
                }); 

                // Replaces the bot messages with an empty collection and persists it, so each
                // start begins with no bot messages in the saved cache.
                App.Services.AppCache.State.BotMessages = new ObservableCollection<Renvetor.ElneLia.Mobile.Models.Models.BotMessageModel>();               
                await App.Services.AppCache.Save();                
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        protected override void OnResume()
        {
            // Hides the loading spinner on every resume, whatever the platform.
            _spinner.HideLoading();
            if (DeviceInfo.Platform == DevicePlatform.iOS)
                WeakReferenceMessenger.Default.Send("10", "SetiOSButtonPosition");
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // The check runs only when no popup is on the stack.
                if (Renvetor.ELLETEC.Mobile.Core.Services.MopupService.Instance.CountPopupStack() == 0)
                {
                    if (AccebilitySettingsVisited)
                    {
                        // The messenger's Send calls its recipients synchronously, so handlers of
                        // "CheckSystemAnimation" run before SystemAnimationDisabled is read on the
                        // next line.
                        WeakReferenceMessenger.Default.Send("", "CheckSystemAnimation");
                        if (SystemAnimationDisabled)
                        {
                            // The return skips the "LoginApp" message. AccebilitySettingsVisited
                            // is not cleared here, so each later resume with an empty popup stack
                            // repeats the check.
                            WeakReferenceMessenger.Default.Send("", "TerminateApp");
                            return;
                        }
                        WeakReferenceMessenger.Default.Send("", "LoginApp");
                    }
                }
            }
        }
    }
}
