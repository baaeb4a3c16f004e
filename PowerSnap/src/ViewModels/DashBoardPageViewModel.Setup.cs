/*
 * Holds the dashboard's bindable state: filter chips, visibility flags, badge counts, tab bar
 * sizes, status strings and the commands the page binds to. The constructor sets the default
 * filters, fills the filter lists and wires each command to its handler. When the shell navigates
 * to the page, HandleSubscribe adjusts the files view and tab for the current route and auth
 * state. It registers the messenger handlers once, and only then does OnNavigatedTo run. GetToken
 * reuses a cached token or fetches a new one, then saves notification settings and may switch to
 * the files tab. Every setter raises PropertyChanged only when the new value differs from the
 * stored one.
 */
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Helpers;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Windows.Input;
using MauiApplication = Microsoft.Maui.Controls.Application;
using PowerSnap.Views;
using CommunityToolkit.Mvvm.Messaging;
using PowerSnap.Helpers;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using IOS = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Platform;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using Renvetor.ElneLia.Mobile.Core.Services;
using SystemApplication = Microsoft.Maui.Controls.Application;


namespace PowerSnap.ViewModels
{
    public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
    {
        private readonly int collectionsize = 20;

        // Backing fields of the properties below.
        private TeamsPendingInvite cfx;
        private CustomDelegateTimerCommand<string> cfy;
        private CustomDelegateTimerCommand<string> cfz;
        private CustomDelegateTimerCommand<string> cga;
        private ObservableCollection<FilterModel> cgb;
        private ObservableCollection<FilterModel> cgc;
        private string cgd;
        private string cge;
        private bool cgf;
        private int cgg;
        private bool cgh;
        private bool cgi;
        private string cgj;
        private CustomDelegateTimerCommand<FileCardListResponse> cgk;
        private bool cgm;
        private bool cgn;
        private ICommand cgo;
        private bool cgp;
        private bool cgq;
        private bool cgr;
        private int cgs;
        private double cgu;
        private double cgv;
        private double cgw;
        private string cgy;
        private bool cgz;
        private bool cha;
        private List<FilesSharedInfo> chb;
        private bool chc;
        private bool chd;
        private bool che;
        private string chf;

        /// <summary>
        /// Set by the invite flow; assigning the same instance again raises no PropertyChanged.
        /// </summary>
        public TeamsPendingInvite SelectedPendingInvite
        {
            get => cfx;
            set
            {
                // This resolves to the static object.Equals, which is true when both are null and
                // otherwise defers to the instance Equals, so a null to null assignment is ignored
                // too.
                if (Equals(this.cfx, value))
                    return;

                this.cfx = value;
                this.RaisePropertyChanged("SelectedPendingInvite");
            }
        }

        /// <summary>
        /// The three filter chip commands are created in the constructor with a CanExecute that
        /// always returns true, so they can fire regardless of refresh state.
        /// </summary>
        public CustomDelegateTimerCommand<string> FilterFilesTappedCommand
        {
            get => cfy;
            set
            {
                if (Equals(this.cfy, value))
                    return;

                this.cfy = value;
                this.RaisePropertyChanged("FilterFilesTappedCommand");
            }
        }

        public CustomDelegateTimerCommand<string> FilterDatesTappedCommand
        {
            get => cfz;
            set
            {
                if (Equals(this.cfz, value))
                    return;

                this.cfz = value;
                this.RaisePropertyChanged("FilterDatesTappedCommand");
            }
        }

        public CustomDelegateTimerCommand<string> FilterSharedTappedCommand
        {
            get => cga;
            set
            {
                if (Equals(this.cga, value))
                    return;

                this.cga = value;
                this.RaisePropertyChanged("FilterSharedTappedCommand");
            }
        }

        public ICommand SampleQuoteLinkCommand { get; }

        public ICommand SampleFileLinkCommand { get; }

        public CustomDelegateTimerCommand<FileCardListResponse> FileCardMessageCommand
        {
            get => cgk;
            set
            {
                if (Equals(this.cgk, value))
                    return;

                this.cgk = value;
                this.RaisePropertyChanged("FileCardMessageCommand");
            }
        }

        /// <summary>
        /// Starts true so the first shell navigation registers the messenger handlers;
        /// HandleSubscribe sets it to false once registration is done.
        /// </summary>
        bool subscribe = true;

        public bool Subscribe
        {
            get => subscribe;
            set
            {
                if (subscribe == value)
                    return;

                subscribe = value;
                this.RaisePropertyChanged("Subscribe");
            }
        }

        /// <summary>
        /// The comparison is by reference, so only a new collection raises PropertyChanged here;
        /// items added to the same collection notify through the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<FilterModel> FilterFileList
        {
            get { return cgb; }
            set
            {
                if (Equals(this.cgb, value))
                    return;

                this.cgb = value;
                this.RaisePropertyChanged("FilterFileList");
            }
        }

        public ObservableCollection<FilterModel> FilterDateList
        {
            get { return cgc; }
            set
            {
                if (Equals(this.cgc, value))
                    return;

                this.cgc = value;
                this.RaisePropertyChanged("FilterDateList");
            }
        }
        /// <summary>
        /// The comparison is ordinal, so "My Files" to "my files" counts as a change and raises
        /// PropertyChanged, while null to null does not.
        /// </summary>
        public string FileChipText
        {
            get => cgd;
            set
            {
                if (string.Equals(cgd, value, StringComparison.Ordinal))
                {
                    return; // Skip if text has no change
                }
                cgd = value;
                this.RaisePropertyChanged("FileChipText");
            }
        }

        public string DateChipText
        {
            get => cge;
            set
            {
                if (string.Equals(cge, value, StringComparison.Ordinal))
                {
                    return; // Skip if text has no change
                }
                cge = value;
                this.RaisePropertyChanged("DateChipText");
            }
        }

        public bool IsFilesViewVisible
        {
            get => cgf;
            set
            {
                if (cgf != value)
                {
                    cgf = value;
                    this.RaisePropertyChanged("IsFilesViewVisible");
                }
            }
        }
        /// <summary>
        /// Nothing here links the count to TotalBadgeNotificationCountVisible; each must be set on
        /// its own.
        /// </summary>
        public int TotalBadgeCount
        {
            get => cgg;
            set
            {
                if (cgg != value)
                {
                    cgg = value;
                    this.RaisePropertyChanged("TotalBadgeCount");
                }
            }
        }
        public bool TotalBadgeNotificationCountVisible
        {
            get => cgh;
            set
            {
                if (cgh != value)
                {
                    cgh = value;
                    this.RaisePropertyChanged("TotalBadgeNotificationCountVisible");
                }
            }
        }
        public bool TeamsVerifyAccessAlertLabelVisible
        {
            get => cgi;
            set
            {
                if (cgi != value)
                {
                    cgi = value;
                    this.RaisePropertyChanged("TeamsVerifyAccessAlertLabelVisible");
                }
            }
        }
        public string TeamsVerifyAccessAlertLabel
        {
            get => cgj;
            set
            {
                if (string.Equals(cgj, value, StringComparison.Ordinal))
                {
                    return; // Skip if there is no change.
                }
                cgj = value;
                this.RaisePropertyChanged("TeamsVerifyAccessAlertLabel");
            }
        }

        /// <summary>
        /// Starts true for every new instance of the view model.
        /// </summary>
        private bool isNavigateToLogin = true;
        /// <summary>
        /// Starts empty rather than null, so the ordinal comparison in the "QuotesChatBot" handler
        /// never sees null before the first assignment.
        /// </summary>
        private string chatStatus = string.Empty;

        public bool IsSampleQuoteVisible
        {
            get => cgm;
            set
            {
                if (cgm == value)
                    return;

                this.cgm = value;
                this.RaisePropertyChanged("IsSampleQuoteVisible");
            }
        }

        public bool IsSampleQuoteCardVisible
        {
            get => cgn;
            set
            {
                if (cgn == value)
                    return;

                this.cgn = value;
                this.RaisePropertyChanged("IsSampleQuoteCardVisible");
            }
        }



        public ICommand LoginButtonClickCommand
        {
            get => cgo;
            set
            {
                if (Equals(this.cgo, value))
                    return;

                this.cgo = value;
                this.RaisePropertyChanged("LoginButtonClickCommand");
            }
        }

        public bool IsStaticFilesVisible
        {
            get => cgp;
            set
            {
                if (cgp == value)
                    return;

                this.cgp = value;
                this.RaisePropertyChanged("IsStaticFilesVisible");
            }
        }

        public bool IsFloatingButtonVisible
        {
            get => cgq;
            set
            {
                if (cgq == value)
                    return;

                this.cgq = value;
                this.RaisePropertyChanged("IsFloatingButtonVisible");
            }
        }
        public bool IsTabCountVisible
        {
            get => cgr;
            set
            {
                if (cgr == value)
                    return;

                this.cgr = value;
                this.RaisePropertyChanged("IsTabCountVisible");
            }
        }
        public int QuoteSet
        {
            get => cgs;
            set
            {
                if (cgs == value)
                    return;

                this.cgs = value;
                this.RaisePropertyChanged("QuoteSet");
            }
        }
        public bool IsNavigateToLogin
        {
            get => isNavigateToLogin;
            set
            {
                if (isNavigateToLogin == value)
                    return;

                this.isNavigateToLogin = value;
                this.RaisePropertyChanged("IsNavigateToLogin");
            }
        }
        public double StatusBarHeight
        {
            get => cgu;
            set
            {
                // Doubles are compared exactly, so 44.0 to 44.0 is skipped, but NaN never equals
                // itself and always raises PropertyChanged.
                if (cgu == value)
                    return;

                this.cgu = value;
                this.RaisePropertyChanged("StatusBarHeight");
            }
        }
        public double TabBarHeight
        {
            get => cgv;
            set
            {
                if (cgv == value)
                    return;

                this.cgv = value;
                this.RaisePropertyChanged("TabBarHeight");
            }
        }
        public double TabBarWidth
        {
            get => cgw;
            set
            {
                if (cgw == value)
                    return;

                this.cgw = value;
                this.RaisePropertyChanged("TabBarWidth");
            }
        }

        public string ChatStatus
        {
            get => chatStatus;
            set
            {
                if (string.Equals(chatStatus, value, StringComparison.Ordinal))
                {
                    return; // Skip if there is no change.
                }

                chatStatus = value;
                this.RaisePropertyChanged("ChatStatus");
            }
        }
        /// <summary>
        /// Uses nameof, unlike its neighbours, so a rename of the property keeps the raised name in
        /// step.
        /// </summary>
        public bool BotIconVisible
        {
            get => _botIconVisible;
            set
            {
                if (_botIconVisible != value)
                {
                    _botIconVisible = value;
                    RaisePropertyChanged(nameof(BotIconVisible));
                }
            }
        }

        public string CompanyName
        {
            get => cgy;
            set
            {
                if (string.Equals(cgy, value, StringComparison.Ordinal))
                {
                    return; // Skip if there is no change.
                }

                cgy = value;
                this.RaisePropertyChanged("CompanyName");
            }
        }

        public bool IsCollectionViewVisible
        {
            get => cgz;
            set
            {
                if (cgz == value)
                    return;

                this.cgz = value;
                this.RaisePropertyChanged("IsCollectionViewVisible");
            }
        }

        /// <summary>
        /// Builds its state in order: default filter values and loading flags first, then the
        /// filter lists, then every command, so bindings see a populated view model.
        /// </summary>
        public DashBoardPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) :
            base(services, appSettings)
        {
            // The filters start at Today and My Files until the saved ones are read.
            _selectedDatesValue = ElneLiaStrings.Today;
            _selectedFilesValue = ElneLiaStrings.MyFiles;
            // The page starts in a loading state with the dashboard shown.
            IsViewLoading = true;
            DashBoardViewIsVisible = true;
            // Any exception while filling lists or creating commands is caught and dropped, and no
            // later line in the block runs, so commands after the failing line stay unassigned.
            try
            {
                IsQuotesPresent = false;
                ItemThreshold = 0;
                GetFilterFileList();
                GetFilterDateList();
                // The filter cannot open while IsRefreshing is true.
                FilterTappedCommand = new CustomDelegateTimerCommand(async () => await ShowFilter(), () => !IsRefreshing);
                // Passes "Dashboard" as the source; the "QuotesChatBot" message handler passes
                // "Quotes" to the same method.
                StartOrderCommand = new CustomDelegateTimerCommand(async () => { await NavigateToChatBot("Dashboard"); }, () => true);
                FilterFilesTappedCommand = new CustomDelegateTimerCommand<string>(FilterFilesTapped, (item) => true);
                FilterDatesTappedCommand = new CustomDelegateTimerCommand<string>(FilterDatesTapped, (item) => true);
                FilterSharedTappedCommand = new CustomDelegateTimerCommand<string>(FilterSharedTapped, (item) => true);
                TeamsVerifyCodeTappedCommand = new CustomDelegateTimerCommand<string>(TeamsVerifyCodeTapped, (item) => true);
                TeamsResendCodeTappedCommand = new CustomDelegateTimerCommand(TeamsResendCodeTapped, () => true);
                TeamsAskTomorrowTappedCommand = new CustomDelegateTimerCommand(TeamsAskTomorrowTapped, () => true);
                TeamsDeclineInviteTappedCommand = new CustomDelegateTimerCommand(TeamsDeclineInviteTapped, () => true);
                TeamsCancelButtonTappedCommand = new CustomDelegateTimerCommand(TeamsCancelButtonTapped, () => true);
                ViewCalculatorCommand = new CustomDelegateTimerCommand(ShowCalculator, () => true);
                SampleQuoteOutPagePageClickedCommand = new CustomDelegateTimerCommand(ShowSampleQuoteOutputPage, () => true);
                SampleMoreOptionTappedCommand = new CustomDelegateTimerCommand(SampleMoreOptionTapped, () => true);
                // A plain MAUI Command that ignores its parameter; the property is get-only, so
                // the constructor is the only place it can be set.
                SampleQuoteLinkCommand = new Microsoft.Maui.Controls.Command((item) => SampleQuoteLinkTapped());
                SampleFileLinkCommand = new Microsoft.Maui.Controls.Command((item) => SampleFileLinkCommandTapped());

                MoreOptionTappedCommand = new CustomDelegateTimerCommand<Quotes>(MoreOptionTapped, (item) => true);

                // Takes the card's string parameter and awaits the tap handler inside the lambda.
                SavedQuoteCardTappedCommand = new Microsoft.Maui.Controls.Command<string>(async (item) => await SavedQuoteCardTapped(item), (item) => true);

                DashBoardMoreTappedCommand = new CustomDelegateTimerCommand(ShowMorePopup, () => true);

                FloatButtonTappedCommand = new CustomDelegateTimerCommand(ShowFloatingActionPopup, () => true);

                // The third delegates mirror each other: the right button's is true while quotes
                // are shown, the left button's while they are hidden and no refresh is running.
                RightButtonClickCommand = new CustomDelegateTimerCommand(async () => await FilesTabTapped(), () => true, () => IsQuotesVisible);
                LeftButtonClickCommand = new CustomDelegateTimerCommand(async () => await QuotesTabTapped(), () => true, () => !IsQuotesVisible && !IsRefreshing);
                LoginButtonClickCommand = new Microsoft.Maui.Controls.Command(async (item) => await LoginButtonTapped());

                FetchFileDetailCommand = new CustomDelegateTimerCommand<FileCardListResponse>(async (item) => await FetchFileDetails(item,false), (item) => true);
                // CanExecute is true while the two counts differ, for example 20 shown of 45
                // loaded; at 45 of 45 it turns false. When both lists are null, null != null is
                // false and loading is blocked.
                LoadMoreCollectionData = new Microsoft.Maui.Controls.Command(async () => await LoadMoreCollectionItems(), () => CollectionList?.Count != FileList?.Count);
                // Can run only until GetQuotesCalled becomes true.
                LoadQuotesCollectionData = new Microsoft.Maui.Controls.Command(async () => await GetQuotes(), () => !GetQuotesCalled);

                RefreshCollectionCommand = new CustomDelegateTimerCommand(ExecuteRefreshCollectionCommand, () => true,()=>true);
                FileCardMessageCommand = new CustomDelegateTimerCommand<FileCardListResponse>(NavigateToFileCardMessagePage, (item) => true);
            }
            catch
            {

            }

        }

        /// <summary>
        /// The base handler runs first, then HandleSubscribe, then OnNavigatedTo. Tab switches and
        /// messenger registration therefore happen before the navigated-to logic runs.
        /// </summary>
        protected override async Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
        {
            await base.OnShellNavigatingIn(sender, args);

            // Null when there is no current location; HandleSubscribe then skips the route check
            // but still runs its auth and subscribe steps.
            var _currentUriStr = args.Current?.Location?.OriginalString;

            await HandleSubscribe(_currentUriStr);
            await OnNavigatedTo(sender, args);

        }

        private async Task HandleSubscribe(string _currentUriStr)
        {
            if (!string.IsNullOrEmpty(_currentUriStr))
            {
                // string.Contains is ordinal and case-sensitive, so "companylistpage" must match
                // exactly, while any route containing "auth" anywhere matches.
                if (_currentUriStr.Contains("companylistpage") || (_currentUriStr.Contains("auth")))
                {
                    // The files view is hidden only when the company feature is Quote; for other
                    // features the visibility is left as it was.
                    if (_services.AppCache.State.CompanyFeature == CompanyFeature.Quote)
                    {
                        IsFilesViewVisible = false;
                    }
                }
            }

            
        // Runs on every navigation, not just the first. A user who is not authenticated and is on
        // the right tab is moved to the quotes tab.
        if (AuthManager.GetAuthState()!=AuthState.Authenticated && IsRightTab)
            {
                await QuotesTabTapped();
            }

            // The guard is needed because WeakReferenceMessenger throws when the same recipient
            // registers twice for the same message type and token.
            if (Subscribe)
            {
                // Only on Android, the pending document link switches to the files tab, and the
                // flag is cleared afterwards so the link is handled once.
                if (App.DocLinkReceived && DeviceInfo.Platform == DevicePlatform.Android)
                {
                   await FilesTabTapped();
                    App.DocLinkReceived = false;
                }

                // A message on the "NavigatetoFilePage" token clears App.OnAppKilled before
                // switching to the files tab.
                WeakReferenceMessenger.Default.Register<string, string>(this, "NavigatetoFilePage", async (senders, fileItem) =>
                {
                    App.OnAppKilled = false;
                    await FilesTabTapped();
                });

                // The list must hold a CalculatorOutputResponse, a ResponseInfo<Error> and a
                // string at indexes 0 to 2. A shorter list throws ArgumentOutOfRangeException, and
                // a wrong type throws InvalidCastException inside the async handler.
                WeakReferenceMessenger.Default.Register<List<object>, string>(this, "QuotesChatBot", async (senders, args) =>
             {
                 // A minimized chat means an order is still open, so the user gets an alert and no
                 // navigation happens.
                 if (ChatStatus == "Minimize")
                 {

                     await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Open Order is already in progress, please complete or exit that order before opening a new order.", "OK", null, true);
                 }
                 else
                 {
                     // The order input is built from the calculator data held on App together with
                     // the message payload, before the chat bot opens.
                     GetStartOrderInputString(App.CalculatorInputData, App.AdditionalUserInputControls, App.CalculatorName, (CalculatorOutputResponse)args[0], (ResponseInfo<Error>)args[1], (string)args[2]);

                     await NavigateToChatBot("Quotes");
                 }
             });


                // Cleared after both registrations, so later navigations skip this block; the
                // registrations stay active while the instance is alive.
                Subscribe = false;
            }

        }

        
        /// <summary>
        /// Fetches a new token when the cached one is at least a day old, was never requested
        /// (MinValue) or is empty. Otherwise it reuses the cached token.
        /// </summary>
        private async Task GetToken()
        {
            // For example, a request made 30 hours ago gives TotalDays 1.25 and triggers a fetch.
            // One made 10 hours ago gives about 0.42 and the cache is used, unless the cached
            // token is empty.
            if ((DateTime.Now - _services.AppCache.State.MelissaTokenRequestDateTime).TotalDays >= 1 || _services.AppCache.State.MelissaTokenRequestDateTime == DateTime.MinValue || string.IsNullOrEmpty(_services.AppCache.State.MelissaToken))
            {
                string token = await _services.UserService.GetMelissaToken();

                // An empty result leaves Token at its previous value, and that value is still
                // saved on the next line.
                if (!string.IsNullOrEmpty(token)) { Token = token; }

                PowerSnap.Helpers.AppStorageHelper.SaveMelissaToken(_services, Token);
            }
            else
            {
                Token = _services.AppCache.State.MelissaToken;
            }

            // Runs on both the fetch and cache paths.
            await SaveDefaultNotificationsettings();

            // The flag is reset after the switch to the files tab so the switch happens once per
            // expiry.
            if (IsExpired)
            {
                 await FilesTabTapped();
                IsExpired = false;
            }
        }
        /// <summary>
        /// Static, so the value is shared by every instance of this view model.
        /// </summary>
        public static string InputString { get; set; }

        public bool IsExpired
        {
            get => cha;
            set
            {
                if (cha == value)
                    return;

                this.cha = value;
                this.RaisePropertyChanged("IsExpired");
            }
        }

        public string RouteOutStr
        {
            get => chf;
            set
            {
                if (string.Equals(chf, value, StringComparison.Ordinal))
                {
                    return; // Skip if there is no change.
                }

                chf = value;
                this.RaisePropertyChanged("RouteOutStr");
            }
        }

        /// <summary>
        /// Equality is by list reference, so changing items in the same list and assigning it back
        /// raises no PropertyChanged.
        /// </summary>
        public List<FilesSharedInfo> SharedFilesListRequest
        {
            get => chb;
            set
            {
                if (Equals(this.chb, value))
                    return;

                this.chb = value;
                this.RaisePropertyChanged("SharedFilesListRequest");
            }
        }

        public bool IsFirstSplash
        {
            get => chc;
            set
            {
                if (chc == value)
                    return;

                this.chc = value;
                this.RaisePropertyChanged("IsFirstSplash");
            }
        }

        public bool IsStartOrderVisible
        {
            get => chd;
            set
            {
                if (chd == value)
                    return;

                this.chd = value;
                this.RaisePropertyChanged("IsStartOrderVisible");
            }
        }

        /// <summary>
        /// Like the other flags, it raises PropertyChanged only on a real change, so repeated sets
        /// of the same value are ignored.
        /// </summary>
        public bool IsFromLoginConfirmationPage
        {
            get => che;
            set
            {
                if (che == value)
                    return;

                this.che = value;
                this.RaisePropertyChanged("IsFromLoginConfirmationPage");
            }
        }


    }
}
