/*
 * Drives the teams screen, which lists full-access and file-level invitations and lets the user
 * filter them by invite status, revoke, resend or edit an invite, and add a teammate. On each
 * navigation in, GetTeamsDashboardInfo fetches both raw lists and BindFilters builds the status
 * filters once. FilterList then marks each raw item's ShowCard, and the filtered lists exposed to
 * the view hold the marked items. Revoke and resend results are patched into the filtered lists
 * locally and resorted, and InviteCardActionTapped tells the next refresh to republish them
 * instead of refetching. Expired tokens or a lost login go through TokenExpiredReAuthentication to
 * a biometric refresh, the OTP page or login confirmation.
 */
#pragma warning disable CS1998
#pragma warning disable IDE0011
#pragma warning disable IDE0063
using CommunityToolkit.Mvvm.Messaging;
using MoreLinq;
using Plugin.StoreReview;
using Renvetor.ELLETEC.Core.Common.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using PowerSnap.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using ApplicationExtensions = Microsoft.Maui.Controls.Application;

namespace PowerSnap.ViewModels
{
    /// <summary>
    /// Implements IQueryAttributable so Shell navigation hands it the tab to open and the header
    /// items. All other state comes from the app cache or the teams service.
    /// </summary>
    public class TeamsScreenViewModel : ViewModelBase, IQueryAttributable
    {
        #region Variables

        /// <summary>
        /// Holds the active tab's header text. Code compares its title-cased form with "Full
        /// Access" to choose between the full-access and file-level branches, so any other header
        /// counts as file level.
        /// </summary>
        private string _selectedTab;
        /// <summary>
        /// Each command field backs a property whose setter raises PropertyChanged only when a
        /// different instance is assigned.
        /// </summary>
        private CustomDelegateTimerCommand _goToPreviousPageCommand;
        private CustomDelegateTimerCommand _filterTappedCommand;
        private CustomDelegateTimerCommand _addTeamMateButtonTappedCommand;
        private CustomDelegateTimerCommand<string> _filterStatusTappedCommand;
        private CustomDelegateTimerCommand<ScrollableHeaderItemModel> _headerItemTappedCommand;
        /// <summary>
        /// Rebuilt after the edit popup closes. The new instance is a different object, so its
        /// property raises PropertyChanged again.
        /// </summary>
        private CustomDelegateTimerCommand<object> _inviteCardPowerButtonTappedCommand;
        private CustomDelegateTimerCommand<object> _resendInviteButtonTappedCommand;
        private CustomDelegateTimerCommand<string> _emailTappedCommand;
        private CustomDelegateTimerCommand _teamsEditContactTappedCommand;
        private ICommand _refreshCollectionCommand;
        private LayoutOptions _teamsEditContactVerticalOptions;
        private bool _isSelected1;
        private bool _isSelected2;
        private string _statusText1;
        private string _statusText2;
        private string _statusText3;
        private bool _filtersSelected;
        private bool _isSelectedCount;
        /// <summary>
        /// Re-entrancy flag for ResendInviteButtonTapped. It is set on entry and cleared on every
        /// exit after that, so a second tap while popups or the request are pending is dropped.
        /// </summary>
        private bool _resendInviteTapped;
        /// <summary>
        /// Re-entrancy flag for the invite card menu. It stays set from the tap until the chosen
        /// action ends. For Edit, only a Cancel, TeamsEditContactTapped or
        /// HandleValidInviteResponse clears it.
        /// </summary>
        private bool _inviteCardPowerMenuTapped;
        private User _userInfo;
        /// <summary>
        /// Number of selected statuses beyond the two shown as chips; for example, 5 selected gives
        /// 3 and the label "+3 More".
        /// </summary>
        private int _xCount;
        /// <summary>
        /// Limit taken from the dashboard response's ReSendInviteLimit. A card whose ReSendCount
        /// has reached it cannot be resent.
        /// </summary>
        private int _maxResendCount;
        /// <summary>
        /// Invite statuses the user has chosen to show. On navigation in it is taken from the app
        /// cache, and FilterStatusTapped edits it in place. FilterList and the sort methods keep
        /// only items whose InviteStatus equals one of its entries.
        /// </summary>
        private List<string> _selectedStatusValues;
        /// <summary>
        /// Bound refresh indicator. While it is true, GetTeamsDashboardInfo skips its own spinner.
        /// </summary>
        private bool _isRefreshing;
        /// <summary>
        /// Set after a revoke or resend has been applied locally. The next
        /// ExecuteRefreshCollectionCommand republishes the filtered lists instead of refetching,
        /// then clears it.
        /// </summary>
        private bool _inviteCardActionTapped;
        private ObservableCollection<FilterModel> _filterStatusList;
        /// <summary>
        /// Raw lists from the last dashboard response. FilterList writes ShowCard on their items
        /// and ValidateList reads it.
        /// </summary>
        private List<FullAccessInfo> _teamsFullAccessList;
        private List<FileLevelInfo> _teamsFileLevelList;
        private List<ScrollableHeaderItemModel> _customHeaderList;
        /// <summary>
        /// The card object opened in the edit popup: a FullAccessInfo or FileLevelInfo, as recorded
        /// by _editContactFullChecked.
        /// </summary>
        private object _editTappedItem;
        /// <summary>
        /// True when the edited card is a FullAccessInfo. TeamsEditContactTapped uses it to cast
        /// EditTappedItem and to pick request fields.
        /// </summary>
        private bool _editContactFullChecked;
        private string _editContactNameText;
        private string _editContactEmailText;
        private string _editContactPhoneText;
        private string _editContactErrorText;
        private bool _editContactButtonIsEnabled;
        private Color _editContactButtonTextColor;
        /// <summary>
        /// Guard that drops a refresh request arriving while ExecuteRefreshCollectionCommand is
        /// still running.
        /// </summary>
        private bool _isExecuting;
        private string _noSharedFileMessage;
        private string _isFullAccessNotAvailableMessage;
        private string _isFileLevelNotAvailableMessage;
        private bool _isFullAccessNotAvailable;
        private bool _isFileLevelNotAvailable;
        private int _collectionListCount;
        /// <summary>
        /// Filtered lists shown in the two tabs. They are built with Where from the raw lists and
        /// share their item objects, which are reference types (the code applies `as` to them).
        /// Status edits made through a filtered list therefore also show in the raw list.
        /// </summary>
        private List<FullAccessInfo> _teamsFullAccessFilteredList;
        private List<FileLevelInfo> _teamsFileLevelFilteredList;

        #endregion Variables

        #region Properties

        /// <summary>
        /// Every property setter here follows one pattern: if the value is unchanged, by ordinal
        /// string comparison or Equals, it returns early and raises no PropertyChanged. List
        /// properties therefore notify only when a new list instance is assigned.
        /// </summary>
        public string SelectedTab
        { 
            get => _selectedTab; 
            set
            {
                if (string.Equals(_selectedTab, value, StringComparison.Ordinal))
                    return;

                _selectedTab = value;
                RaisePropertyChanged(nameof(SelectedTab));
            }
        }
        public CustomDelegateTimerCommand GoToPreviousPageCommand { get => _goToPreviousPageCommand; set { if (Equals(_goToPreviousPageCommand, value)) return; _goToPreviousPageCommand = value; RaisePropertyChanged(nameof(GoToPreviousPageCommand)); } }
        public CustomDelegateTimerCommand FilterTappedCommand { get => _filterTappedCommand; set { if (Equals(_filterTappedCommand, value)) return; _filterTappedCommand = value; RaisePropertyChanged(nameof(FilterTappedCommand)); } }
        public CustomDelegateTimerCommand AddTeamMateButtonTappedCommand { get => _addTeamMateButtonTappedCommand; set { if (Equals(_addTeamMateButtonTappedCommand, value)) return; _addTeamMateButtonTappedCommand = value; RaisePropertyChanged(nameof(AddTeamMateButtonTappedCommand)); } }
        public CustomDelegateTimerCommand<string> FilterStatusTappedCommand { get => _filterStatusTappedCommand; set { if (Equals(_filterStatusTappedCommand, value)) return; _filterStatusTappedCommand = value; RaisePropertyChanged(nameof(FilterStatusTappedCommand)); } }
        public CustomDelegateTimerCommand<ScrollableHeaderItemModel> HeaderItemTappedCommand { get => _headerItemTappedCommand; set { if (Equals(_headerItemTappedCommand, value)) return; _headerItemTappedCommand = value; RaisePropertyChanged(nameof(HeaderItemTappedCommand)); } }
        public CustomDelegateTimerCommand<object> InviteCardPowerButtonTappedCommand { get => _inviteCardPowerButtonTappedCommand; set { if (Equals(_inviteCardPowerButtonTappedCommand, value)) return; _inviteCardPowerButtonTappedCommand = value; RaisePropertyChanged(nameof(InviteCardPowerButtonTappedCommand)); } }
        public CustomDelegateTimerCommand<object> ResendInviteButtonTappedCommand { get => _resendInviteButtonTappedCommand; set { if (Equals(_resendInviteButtonTappedCommand, value)) return; _resendInviteButtonTappedCommand = value; RaisePropertyChanged(nameof(ResendInviteButtonTappedCommand)); } }
        public CustomDelegateTimerCommand<string> EmailTappedCommand { get => _emailTappedCommand; set { if (Equals(_emailTappedCommand, value)) return; _emailTappedCommand = value; RaisePropertyChanged(nameof(EmailTappedCommand)); } }
        public CustomDelegateTimerCommand TeamsEditContactTappedCommand { get => _teamsEditContactTappedCommand; set { if (Equals(_teamsEditContactTappedCommand, value)) return; _teamsEditContactTappedCommand = value; RaisePropertyChanged(nameof(TeamsEditContactTappedCommand)); } }
        /// <summary>
        /// These three entry commands are get-only and set once in the constructor. They drive the
        /// Save button state and the edit popup's vertical position.
        /// </summary>
        public ICommand TeamsEditContactEntryTextChangedCommand { get; }
        public ICommand TeamsEditContactEntryFocusedCommand { get; }
        public ICommand TeamsEditContactEntryUnFocusedCommand { get; }
        public ICommand RefreshCollectionCommand { get => _refreshCollectionCommand; set { if (Equals(_refreshCollectionCommand, value)) return; _refreshCollectionCommand = value; RaisePropertyChanged(nameof(RefreshCollectionCommand)); } }
        public LayoutOptions TeamsEditContactVerticalOptions { get => _teamsEditContactVerticalOptions; set { if (_teamsEditContactVerticalOptions == value) return; _teamsEditContactVerticalOptions = value; RaisePropertyChanged(nameof(TeamsEditContactVerticalOptions)); } }
        public bool IsSelected1 { get => _isSelected1; set { if (_isSelected1 == value) return; _isSelected1 = value; RaisePropertyChanged(nameof(IsSelected1)); } }
        public bool IsSelected2 { get => _isSelected2; set { if (_isSelected2 == value) return; _isSelected2 = value; RaisePropertyChanged(nameof(IsSelected2)); } }
        public string StatusText1
        {
            get => _statusText1; 
            set
            {
                if (string.Equals(_statusText1, value, StringComparison.Ordinal))
                    return;

                _statusText1 = value;
                RaisePropertyChanged(nameof(StatusText1));
            }
        }
        public string StatusText2
        {
            get => _statusText2; 
            set
            {
                if (string.Equals(_statusText2, value, StringComparison.Ordinal))
                    return;

                _statusText2 = value; 
                RaisePropertyChanged(nameof(StatusText2));
            }
        }
        public string StatusText3
        {
            get => _statusText3; 
            set
            {
                if (string.Equals(_statusText3, value, StringComparison.Ordinal))
                    return;

                _statusText3 = value;
                RaisePropertyChanged(nameof(StatusText3));
            }
        }
        public bool FiltersSelected { get => _filtersSelected; set { if (_filtersSelected == value) return; _filtersSelected = value; RaisePropertyChanged(nameof(FiltersSelected)); } }
        public bool IsSelectedCount { get => _isSelectedCount; set { if (_isSelectedCount == value) return; _isSelectedCount = value; RaisePropertyChanged(nameof(IsSelectedCount)); } }
        public bool ResendInviteTapped { get => _resendInviteTapped; set { if (_resendInviteTapped == value) return; _resendInviteTapped = value; RaisePropertyChanged(nameof(ResendInviteTapped)); } }
        public bool InviteCardPowerMenuTapped { get => _inviteCardPowerMenuTapped; set { if (_inviteCardPowerMenuTapped == value) return; _inviteCardPowerMenuTapped = value; RaisePropertyChanged(nameof(InviteCardPowerMenuTapped)); } }
        public User UserInfo { get => _userInfo; set { if (Equals(_userInfo, value)) return; _userInfo = value; RaisePropertyChanged(nameof(UserInfo)); } }
        public int XCount { get => _xCount; set { if (_xCount == value) return; _xCount = value; RaisePropertyChanged(nameof(XCount)); } }
        public int MaxResendCount { get => _maxResendCount; set { if (_maxResendCount == value) return; _maxResendCount = value; RaisePropertyChanged(nameof(MaxResendCount)); } }
        public List<string> SelectedStatusValues { get => _selectedStatusValues; set { if (Equals(_selectedStatusValues, value)) return; _selectedStatusValues = value; RaisePropertyChanged(nameof(SelectedStatusValues)); } }
        public bool IsRefreshing { get => _isRefreshing; set { if (_isRefreshing == value) return; _isRefreshing = value; RaisePropertyChanged(nameof(IsRefreshing)); } }
        public bool InviteCardActionTapped { get => _inviteCardActionTapped; set { if (_inviteCardActionTapped == value) return; _inviteCardActionTapped = value; RaisePropertyChanged(nameof(InviteCardActionTapped)); } }
        public ObservableCollection<FilterModel> FilterStatusList { get => _filterStatusList; set { if (Equals(_filterStatusList, value)) return; _filterStatusList = value; RaisePropertyChanged(nameof(FilterStatusList)); } }
        public List<FullAccessInfo> TeamsFullAccessList { get => _teamsFullAccessList; set { if (Equals(_teamsFullAccessList, value)) return; _teamsFullAccessList = value; RaisePropertyChanged(nameof(TeamsFullAccessList)); } }
        public List<FileLevelInfo> TeamsFileLevelList { get => _teamsFileLevelList; set { if (Equals(_teamsFileLevelList, value)) return; _teamsFileLevelList = value; RaisePropertyChanged(nameof(TeamsFileLevelList)); } }
        public List<ScrollableHeaderItemModel> CustomHeaderList { get => _customHeaderList; set { if (Equals(_customHeaderList, value)) return; _customHeaderList = value; RaisePropertyChanged(nameof(CustomHeaderList)); } }
        public object EditTappedItem { get => _editTappedItem; set { if (Equals(_editTappedItem, value)) return; _editTappedItem = value; RaisePropertyChanged(nameof(EditTappedItem)); } }
        public bool EditContactFullChecked { get => _editContactFullChecked; set { if (_editContactFullChecked == value) return; _editContactFullChecked = value; RaisePropertyChanged(nameof(EditContactFullChecked)); } }
        /// <summary>
        /// Editing any of the three contact fields clears EditContactErrorText before notifying, so
        /// a validation message disappears as soon as the user types a different value.
        /// </summary>
        public string EditContactNameText { get => _editContactNameText; set { if (string.Equals(_editContactNameText, value, StringComparison.Ordinal)) return; _editContactNameText = value; EditContactErrorText = string.Empty; RaisePropertyChanged(nameof(EditContactNameText)); } }
        public string EditContactEmailText { get => _editContactEmailText; set { if (string.Equals(_editContactEmailText, value, StringComparison.Ordinal)) return; _editContactEmailText = value; EditContactErrorText = string.Empty; RaisePropertyChanged(nameof(EditContactEmailText)); } }
        public string EditContactPhoneText { get => _editContactPhoneText; set { if (string.Equals(_editContactPhoneText, value, StringComparison.Ordinal)) return; _editContactPhoneText = value; EditContactErrorText = string.Empty; RaisePropertyChanged(nameof(EditContactPhoneText)); } }
        public string EditContactErrorText { get => _editContactErrorText; set { if (string.Equals(_editContactErrorText, value, StringComparison.Ordinal)) return; _editContactErrorText = value; RaisePropertyChanged(nameof(EditContactErrorText)); } }
        public bool EditContactButtonIsEnabled { get => _editContactButtonIsEnabled; set { if (_editContactButtonIsEnabled == value) return; _editContactButtonIsEnabled = value; RaisePropertyChanged(nameof(EditContactButtonIsEnabled)); } }
        public Color EditContactButtonTextColor { get => _editContactButtonTextColor; set { if (Equals(_editContactButtonTextColor, value)) return; _editContactButtonTextColor = value; RaisePropertyChanged(nameof(EditContactButtonTextColor)); } }
        public string NoSharedFileMessage { get => _noSharedFileMessage; set { if (string.Equals(_noSharedFileMessage, value, StringComparison.Ordinal)) return; _noSharedFileMessage = value; RaisePropertyChanged(nameof(NoSharedFileMessage)); } }
        public string IsFullAccessNotAvailableMessage { get => _isFullAccessNotAvailableMessage; set { if (string.Equals(_isFullAccessNotAvailableMessage, value, StringComparison.Ordinal)) return; _isFullAccessNotAvailableMessage = value; RaisePropertyChanged(nameof(IsFullAccessNotAvailableMessage)); } }
        public string IsFileLevelNotAvailableMessage { get => _isFileLevelNotAvailableMessage; set { if (string.Equals(_isFileLevelNotAvailableMessage, value, StringComparison.Ordinal)) return; _isFileLevelNotAvailableMessage = value; RaisePropertyChanged(nameof(IsFileLevelNotAvailableMessage)); } }
        public bool IsFullAccessNotAvailable { get => _isFullAccessNotAvailable; set { if (_isFullAccessNotAvailable == value) return; _isFullAccessNotAvailable = value; RaisePropertyChanged(nameof(IsFullAccessNotAvailable)); } }
        public bool IsFileLevelNotAvailable { get => _isFileLevelNotAvailable; set { if (_isFileLevelNotAvailable == value) return; _isFileLevelNotAvailable = value; RaisePropertyChanged(nameof(IsFileLevelNotAvailable)); } }
        public int CollectionListCount { get => _collectionListCount; set { if (_collectionListCount == value) return; _collectionListCount = value; RaisePropertyChanged(nameof(CollectionListCount)); } }
        public List<FullAccessInfo> TeamsFullAccessFilteredList { get => _teamsFullAccessFilteredList; set { if (Equals(_teamsFullAccessFilteredList, value)) return; _teamsFullAccessFilteredList = value; RaisePropertyChanged(nameof(TeamsFullAccessFilteredList)); } }
        public List<FileLevelInfo> TeamsFileLevelFilteredList { get => _teamsFileLevelFilteredList; set { if (Equals(_teamsFileLevelFilteredList, value)) return; _teamsFileLevelFilteredList = value; RaisePropertyChanged(nameof(TeamsFileLevelFilteredList)); } }

        #endregion Properties

        #region ctor

        /// <summary>
        /// Wires each command to its handler; none of them is disabled by a can-execute check.
        /// RefreshCollectionCommand is a plain Command over an async void method, while the timer
        /// commands wrap Task-returning handlers.
        /// </summary>
        public TeamsScreenViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
        {
            GoToPreviousPageCommand = new CustomDelegateTimerCommand(GoToPreviousPageTapped, () => true);
            AddTeamMateButtonTappedCommand = new CustomDelegateTimerCommand(AddTeamMateButtonTapped, () => true);
            FilterStatusTappedCommand = new CustomDelegateTimerCommand<string>(FilterStatusTapped, (item) => true);
            HeaderItemTappedCommand = new CustomDelegateTimerCommand<ScrollableHeaderItemModel>(HeaderItemTapped, (item) => true);
            InviteCardPowerButtonTappedCommand = new CustomDelegateTimerCommand<object>(InviteCardPowerButtonTapped, (item) => true);
            ResendInviteButtonTappedCommand = new CustomDelegateTimerCommand<object>(ResendInviteButtonTapped, (item) => true);
            EmailTappedCommand = new CustomDelegateTimerCommand<string>(EmailTapped, (item) => true);
            FilterTappedCommand = new CustomDelegateTimerCommand(ShowFilter, () => true);
            RefreshCollectionCommand = new Command(ExecuteRefreshCollectionCommand);
            TeamsEditContactTappedCommand = new CustomDelegateTimerCommand(TeamsEditContactTapped, () => true);
            TeamsEditContactEntryTextChangedCommand = new Command(TeamsEditContactEntryTextChanged, () => true);
            TeamsEditContactEntryFocusedCommand = new Command(TeamsEditContactEntryFocused, () => true);
            TeamsEditContactEntryUnFocusedCommand = new Command(TeamsEditContactEntryUnFocused, () => true);
        }

        /// <summary>
        /// Runs on each Shell navigation to this page. User info and the saved status selection are
        /// read from the app cache before the dashboard loads, because the load path reads
        /// SelectedStatusValues. The base handler runs only after the load completes.
        /// </summary>
        protected override async Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
        {
            UserInfo = _services.AppCache.State.UserInfo;
            SelectedStatusValues = _services.AppCache.State.SelectedStatusValues;

            await GetTeamsDashboardInfo();

            await base.OnShellNavigatingIn(sender, args);
        }

        #endregion ctor

        #region private functions

        /// <summary>
        /// Opens the status filter popup on the main thread and applies the selection only when the
        /// popup returns "Close". Toggles made in the popup through FilterStatusTapped have already
        /// changed SelectedStatusValues in place.
        /// </summary>
        private async Task ShowFilter()
        {
            object isClosed = string.Empty;
            // isClosed is written inside the main-thread callback and read only after that call
            // has been awaited.
            await ThreadingHelpers.InvokeOnMainThreadAsync(async() => 
            {
                isClosed = await AppPopupInputService.ShowStatusFilterView();
            });

            if (isClosed.Equals("Close"))
            {
                // The selection is saved before GenerateFilterChipList runs, because that method
                // reads the cached SelectedStatusValues rather than this property.
                await AppStorageHelper.SaveSelectedStatusFiltervalue(_services, SelectedStatusValues);
                GenerateFilterChipList();
                // ModifyListByFilter rebuilds the filtered lists in raw-list order. The two sorts
                // below then regroup them by filter order and date, which the initial load does
                // not do.
                ModifyListByFilter();
                TeamsFullAccessFilteredList = TeamsFullAccessFilteredList != null ? SortFullAccessByStatus(TeamsFullAccessFilteredList) : TeamsFullAccessFilteredList;
                TeamsFileLevelFilteredList = TeamsFileLevelFilteredList != null ? SortFileLevelByStatus(TeamsFileLevelFilteredList) : TeamsFileLevelFilteredList;
                // ValidateList sets the empty-tab messages from the ShowCard flags that
                // ModifyListByFilter has just written.
                ValidateList();
            }
        }

        /// <summary>
        /// Recomputes ShowCard on every raw item and publishes new filtered lists of the visible
        /// items. Example: with SelectedStatusValues ["Pending"] and raw statuses Pending,
        /// Accepted, Pending, the filtered list holds the two Pending items in raw order. When a
        /// raw list is null, its filtered list stays the empty list assigned first.
        /// </summary>
        private void ModifyListByFilter()
        {
            // These are new instances, so each assignment raises PropertyChanged even before the
            // final lists are set below.
            TeamsFullAccessFilteredList = new List<FullAccessInfo>();
            TeamsFileLevelFilteredList = new List<FileLevelInfo>();

            if (TeamsFullAccessList?.Count > 0)
            { 
                TeamsFullAccessList.ForEach(item =>
                {
                    FilterList(item);
                });
            }

            TeamsFullAccessFilteredList = TeamsFullAccessList != null ? TeamsFullAccessList.Where(t => t.ShowCard).ToList() : TeamsFullAccessFilteredList;

            if (TeamsFileLevelList?.Count > 0)
            { 
                TeamsFileLevelList.ForEach(item =>
                {
                    FilterList(item);
                });
            }

            TeamsFileLevelFilteredList = TeamsFileLevelList != null ? TeamsFileLevelList.Where(t => t.ShowCard).ToList() : TeamsFileLevelFilteredList;
        }

        /// <summary>
        /// Takes the item as dynamic so one method serves both FullAccessInfo and FileLevelInfo,
        /// which share InviteStatus and ShowCard. ShowCard ends true only when InviteStatus equals
        /// some entry of SelectedStatusValues: a match returns at once, and each miss before it
        /// sets false. An empty selection hides every item.
        /// </summary>
        private void FilterList(dynamic item)
        {
            if (SelectedStatusValues.Count > 0)
            {
                foreach (var filterItem in SelectedStatusValues)
                {
                    if (item.InviteStatus.Equals(filterItem))
                    {
                        item.ShowCard = true;
                        return;
                    }
                    else
                    {
                        item.ShowCard = false;
                    }
                }
            }
            else
            {
                item.ShowCard = false;
            }
        }

        /// <summary>
        /// Opens the add-teammate page with its first step preset from the current tab. On "Full
        /// Access" the full option is checked and Next is enabled; otherwise the file option is
        /// checked and Next starts disabled.
        /// </summary>
        private Task AddTeamMateButtonTapped()
        {
            AppSpinner.ShowLoading();

            var navigationParameter = new Dictionary<string, object> {
                { "StepCurrentView", "StepI" },
                { "NextButtonEnabled", SelectedTab.ToTitleCase().Equals("Full Access") },
                { "ButtonText", "NEXT (SELECT TEAMMATES)" },
                { "FileChecked", !SelectedTab.ToTitleCase().Equals("Full Access") },
                { "FullChecked", SelectedTab.ToTitleCase().Equals("Full Access") }
            };

            // Navigation is queued to the main thread without being awaited, so the method returns
            // a completed task before the page opens.
            ThreadingHelpers.InvokeOnMainThread(async () =>
            {
                await AppNavigationService.NavigateToAsync(PageConstant.AddTeamMatePage, navigationParameter, true);
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns to the Shell root on the main thread. GoBackAction exposes the same behaviour to
        /// other callers in the assembly.
        /// </summary>
        private async Task GoToPreviousPageTapped()
        {
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
             {
                 await AppNavigationService.GoToRootAsync(true);
             });
        }

        internal async Task GoBackAction() => await GoToPreviousPageTapped();

        /// <summary>
        /// Handler for pull-to-refresh. It is async void, so callers cannot await it. Exceptions
        /// are caught and logged here, and _isExecuting drops overlapping invocations.
        /// </summary>
        private async void ExecuteRefreshCollectionCommand()
        {
            if (_isExecuting) return;
            try
            {
                _isExecuting = true;

                // After a local revoke or resend, the lists are copied into new List instances
                // rather than refetched. A new reference is needed because the setters skip
                // notification when Equals finds the same list, so the view would not redraw the
                // patched items.
                if (InviteCardActionTapped)
                {
                    TeamsFullAccessFilteredList = new List<FullAccessInfo>(TeamsFullAccessFilteredList);

                    TeamsFileLevelFilteredList = new List<FileLevelInfo>(TeamsFileLevelFilteredList);

                    InviteCardActionTapped = false;
                }
                else
                {
                    await GetTeamsDashboardInfo();
                }

                // On iOS the view is messaged to scroll the current tab back to the top. The tab
                // is chosen by the same title-cased "Full Access" test used elsewhere.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (SelectedTab.ToTitleCase().Equals("Full Access"))
                    {
                        WeakReferenceMessenger.Default.Send<TeamsScreenViewModel, string>(this, "OnScrollToTopFullLevel");
                    }
                    else
                    {
                        WeakReferenceMessenger.Default.Send<TeamsScreenViewModel, string>(this, "OnScrollToTopFileLevel");
                    }
                }

                // Clearing IsRefreshing ends the bound refresh indicator once either branch has
                // finished.
                IsRefreshing = false;
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
            }
            finally
            {
                // The guard is released in finally, so a refresh that threw does not block the
                // next one.
                _isExecuting = false;
            }
        }

        /// <summary>
        /// Loads both invitation lists for the cached user and rebuilds the filters, chips,
        /// filtered lists and empty-tab state. The raw lists are emptied first, so on any failure
        /// path ValidateList reports both tabs as empty. A TokenExpired error message, or an auth
        /// state other than LoggedIn, leads to TokenExpiredReAuthentication. Any exception is
        /// logged and shown as a try-again alert.
        /// </summary>
        private async Task GetTeamsDashboardInfo()
        {
            try
            {
                TeamsFullAccessList = new List<FullAccessInfo>();
                TeamsFileLevelList = new List<FileLevelInfo>();

                TeamsDashboardInfoRequest teamsDashboardInfoRequest = new()
                {
                    UserId = _services.AppCache.State.UserInfo.UserId
                };
     
                // The request is sent only while logged in. Otherwise the refresh indicator is
                // cleared and re-authentication starts without any server call.
                if (AuthManager.GetAuthState() == AuthState.LoggedIn)
                {
                    // During pull-to-refresh the refresh indicator is already visible, so the
                    // full-screen spinner is shown only for other loads.
                    if (!IsRefreshing)
                    {
                        AppSpinner.ShowLoading();
                    }

                    var teamDashboardResponse = await _services.TeamsService.TeamsDashboardInfo(teamsDashboardInfoRequest,
                                                                                                App.DeviceDensity,
                                                                                                App.DeviceType,
                                                                                                _services.AppCache.State.UserInfo,
                                                                                                _services.AppCache.State.AuthInfo.AccessToken,
                                                                                                _services.AppCache.State.CurrentTenantDetails.TenantType);

                    AppSpinner.HideLoading();

                    // Item1 of the response data carries the dashboard payload. When it is null,
                    // the error message decides between re-authentication and an empty screen.
                    if (teamDashboardResponse.Data.Item1 != null)
                    {
                        TeamsFullAccessList = teamDashboardResponse.Data.Item1.FullAccessData;
                        TeamsFileLevelList = teamDashboardResponse.Data.Item1.FileLevelData;

                        // Convert.ToInt32 turns the server's ReSendInviteLimit into the threshold
                        // that ResendInviteButtonTapped checks against each card's ReSendCount.
                        MaxResendCount = Convert.ToInt32(teamDashboardResponse.Data.Item1.ReSendInviteLimit);

                        // Filters are built only when none exist yet. The filter list from the
                        // first successful load is kept across refreshes, and status values the
                        // server adds later are not picked up.
                        if (FilterStatusList == null || FilterStatusList.Count == 0)
                        {
                            await BindFilters(teamDashboardResponse.Data.Item1.FilterStatus);
                        }

                        // Order matters here: BindFilters may have filled and saved the selection
                        // before the chips are generated and FilterList runs. ValidateList then
                        // reads the ShowCard flags just written.
                        GenerateFilterChipList();

                        ModifyListByFilter();

                        ValidateList();
                    }
                    else if (teamDashboardResponse.ErrorMessage != null && teamDashboardResponse.ErrorMessage == ApplicationConstant.TokenExpired)
                    {
                        // hide the refresh view (Teams Tab)
                        IsRefreshing = false;

                        //need to re-authenticate, this is a silent reautentication
                        await TokenExpiredReAuthentication();
                    }
                    else
                    {
                        // The response carried neither data nor a TokenExpired error. The raw
                        // lists are still the empty ones assigned above, so both tabs show the
                        // no-results message.
                        ValidateList();
                    }
                }
                else
                {
                    IsRefreshing = false;

                    //need to re-authenticate, this is a silent reautentication
                    await TokenExpiredReAuthentication();
                }
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
                AppSpinner.HideLoading();
                IsRefreshing = false;
                await AppPopupInputService.ShowMessageOkAlertPopup(ApplicationConstant.Alert, ApplicationConstant.TryAgainLater, ApplicationConstant.OK);
            }
        }

        /// <summary>
        /// Sends the user back through authentication when the session can no longer be used.
        /// LastVisitedPage is set to this screen, the stored login and biometric info is saved with
        /// the flags shown, and the auth state is then read again. OtpRequired goes to the OTP
        /// page. LoginInitiated either refreshes the token with biometrics or opens login
        /// confirmation. Any other state does nothing here.
        /// </summary>
        private async Task TokenExpiredReAuthentication()
        {
            LastVisitedPage = PageConstant.TeamScreen;

            await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);

            var authState = AuthManager.GetAuthState();

            // Check whether the OTP is required or not if  otp required we will redirect to Otp screen to enter OTP
            if (authState == AuthState.OtpRequired)
            {
                await NavigateToOtpPage(PageConstant.TeamScreen, false);
            }

            // if login is initiated. (because of session expiry), we will redirect user to LoginConfirmation screen or refresh token silently (if biometric is allowed).
            else if (authState == AuthState.LoginInitiated)
            {
                var biometricStatus = BiometricHelper.GetBiometricStatus();
                // Biometric refresh is attempted only when neither email nor phone has changed,
                // biometrics are allowed on the device, and BiometricSkipped is true. Every other
                // combination opens the login confirmation page.
                if (!_services.AppCache.State.IsEmailChanged && !_services.AppCache.State.IsPhoneChanged && biometricStatus == BiometricStatus.Allowed && _services.AppCache.State.BiometricSkipped)
                {
                    AppSpinner.ShowLoading();
                    await RefreshTokenUsingBiometric(_services);
                    AppSpinner.HideLoading();
                }
                else
                {
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await NavigateToLoginConfirmationPage(_services);
                    });
                }
            }
        }

        /// <summary>
        /// The parameter is also named _services, so inside this method it hides the field of that
        /// name. After a successful biometric check, the stored refresh token is exchanged for a
        /// new access token; if one comes back, it is stored, the dashboard reloads, and the method
        /// returns early. A failed biometric check or an empty token records a failure and falls
        /// through to the login confirmation page.
        /// </summary>
        private async Task RefreshTokenUsingBiometric(IPowerSnapApiServices _services)
        {
            var result = await BiometricHelper.GetBiometricAuthResult();
            if (result)
            {
                // Default settings are inserted only when CheckNotificationRegisterToken reports
                // true.
                if (CheckNotificationRegisterToken())
                {
                    await CheckAndInsertDefaultSettings();
                }

                TrackEventDetails(EventNameConstant.BiometricSuccess, ApplicationConstant.EventBiometricSuccess, ApplicationConstant.AnalyticsUserId, _services.AppCache.State.UserInfo.UserId);
                var response = await _services.LoginService.RefreshAccessToken(_services.AppCache.State.CurrentTenantDetails, _services.AppCache.State.AuthInfo.RefreshToken);
                if (!string.IsNullOrEmpty(response.Data.Item1))
                {
                    // The new access token is written onto the cached AuthInfo, then persisted
                    // with SaveAuthInfo before the dashboard is reloaded with it.
                    var authToken = _services.AppCache.State.AuthInfo;
                    authToken.AccessToken = response.Data.Item1;
                    TrackEventDetails(EventNameConstant.RefreshTokenSuccess, ApplicationConstant.EventRefreshTokenSuccess, ApplicationConstant.AnalyticsUserId, _services.AppCache.State.UserInfo.UserId);
                    await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, true, true);

                    await AppStorageHelper.SaveAuthInfo(_services, authToken);// update auth token

                    // If the new token is also rejected, GetTeamsDashboardInfo can route back here
                    // through TokenExpiredReAuthentication, and the user is asked for biometrics
                    // again.
                    await GetTeamsDashboardInfo();
                    return;
                }
                else
                {
                    // The two failure paths save different final flags, then both end at the login
                    // confirmation page below.
                    await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, null, null, false);
                    TrackEventDetails(EventNameConstant.RefreshTokenFailure, ApplicationConstant.EventRefreshTokenFailure, ApplicationConstant.AnalyticsUserId, _services.AppCache.State.UserInfo.UserId);
                }
            }
            else
            {
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, null, null, true);
                TrackEventDetails(EventNameConstant.BiometricFailed, ApplicationConstant.EventBiometricFailed, ApplicationConstant.AnalyticsUserId, _services.AppCache.State.UserInfo.UserId);
            }

            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await NavigateToLoginConfirmationPage(_services);
            });
        }

        /// <summary>
        /// Opens the login confirmation page with the cached user's email, phone and biometric
        /// settings. The fingerprint colour is the app resource backgroundColorString only when
        /// email and phone are both validated and BiometricSkipped is true; otherwise it is the
        /// faded fingerprint colour. Navigation is queued without being awaited, so the returned
        /// task completes before the page opens.
        /// </summary>
        private Task NavigateToLoginConfirmationPage(IPowerSnapApiServices _services)
        {
            TrackEventDetails(EventNameConstant.FileTab, ApplicationConstant.EventRedirectedToLoginConfirmationPage);

            var navigationParameter = new Dictionary<string, object> {
                { "LoginConfirmationEmail", _services.AppCache.State.UserInfo.Email },
                { "LoginConfirmationPhone", _services.AppCache.State.UserInfo.Phone },
                { "BiometricToggled", _services.AppCache.State.UserInfo.BiometricEnabled },
                { "FingerPrintColor", (_services.AppCache.State.UserInfo.EmailValidated  && _services.AppCache.State.UserInfo.PhoneValidated && _services.AppCache.State.BiometricSkipped) ? ApplicationExtensions.Current.Resources["backgroundColorString"].ToString() : ColorConstant.FingerprintImageFadedColor },
                { "IsBiometricSwitchVisible", _services.AppCache.State.UserInfo.BiometricEnabled }
            };

            ThreadingHelpers.InvokeOnMainThread(async () =>
            {
                await AppNavigationService.NavigateToAsync(PageConstant.LoginConfirmationPage, navigationParameter, true);
            });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Decides each tab's empty state from the raw lists' ShowCard flags, not from the filtered
        /// lists. A tab is empty when its raw list is null or no item is marked visible, and it
        /// then shows the check-your-filters message.
        /// </summary>
        private void ValidateList()
        {
            if (TeamsFullAccessList == null || !TeamsFullAccessList.Exists(l => l.ShowCard))
            {
                IsFullAccessNotAvailable = true;
                IsFullAccessNotAvailableMessage = "You have no results. Please check your filters.";
            }
            else
            {
                IsFullAccessNotAvailable = false;
                IsFullAccessNotAvailableMessage = string.Empty;
            }

            if (TeamsFileLevelList == null || !TeamsFileLevelList.Exists(l => l.ShowCard))
            {
                IsFileLevelNotAvailable = true;
                IsFileLevelNotAvailableMessage = "You have no results. Please check your filters.";
            }
            else
            {
                IsFileLevelNotAvailable = false;
                IsFileLevelNotAvailableMessage = string.Empty;
            }
        }

        /// <summary>
        /// Builds the status filter entries from the server's statuses and seeds the selection from
        /// the app cache. A null cached selection selects every filter and adds each to
        /// SelectedStatusValues. An empty cached list leaves every filter unselected, and a
        /// non-empty one selects only the statuses it contains. Example: Pending, Accepted, Revoked
        /// with a null cache give three selected filters and SelectedStatusValues [Pending,
        /// Accepted, Revoked]. The resulting selection is then saved.
        /// </summary>
        private async Task BindFilters(List<TeamsFilters> teamsFilters)
        {
            // Ensures there is a list to add to when the cached selection was null.
            SelectedStatusValues ??= new List<string>();
            FilterStatusList = new ObservableCollection<FilterModel>();
            int inviteCounter = 0;
            foreach (var filter in teamsFilters)
            {
                // FilterText and FilterValue are both the raw InviteStatus, so a lookup by
                // FilterText returns the same string as FilterValue. AutomationId is the filter's
                // zero-based position in the server's order.
                FilterModel filterModel = new()
                {
                    Image = "Check",
                    FilterText = filter.InviteStatus,
                    FilterValue = filter.InviteStatus,
                    AutomationId = inviteCounter.ToString(),
                    CircleColor = filter.CircleColor
                };
               
                if (_services.AppCache.State.SelectedStatusValues != null && _services.AppCache.State.SelectedStatusValues.Count == 0)
                {
                    filterModel.IsSelected = false;
                }
                else if (_services.AppCache.State.SelectedStatusValues == null)
                {
                    filterModel.IsSelected = true;
                    SelectedStatusValues.Add(filter.InviteStatus);
                }
                else if (_services.AppCache.State.SelectedStatusValues.Count > 0)
                {
                    filterModel.IsSelected = _services.AppCache.State.SelectedStatusValues.Contains(filter.InviteStatus);
                }

                FilterStatusList.Add(filterModel);

                inviteCounter++;
            }

            await AppStorageHelper.SaveSelectedStatusFiltervalue(_services, SelectedStatusValues);
        }

        /// <summary>
        /// Makes the tapped header the only selected one and switches SelectedTab to its header
        /// text.
        /// </summary>
        private Task HeaderItemTapped(ScrollableHeaderItemModel item)
        {
            CustomHeaderList.ForEach(x => x.IsSelected = false);

            item.IsSelected = true;
            SelectedTab = item.Header;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the chip row from the count of the cached selection. 0 hides the chips, 1 shows the
        /// first status, and 2 shows the first two. 3 or more shows the first two plus a "+N More"
        /// chip, where N is the count minus 2; for example, 4 selected gives "+2 More". The 0 case
        /// clears only FiltersSelected and leaves the other chip properties as they were.
        /// </summary>
        private void GenerateFilterChipList()
        {
            switch (_services.AppCache.State.SelectedStatusValues.Count)
            {
                case 0:
                    FiltersSelected = false;
                    break;
                case 1:
                    IsSelected1 = true;
                    IsSelected2 = false;
                    IsSelectedCount = false;
                    FiltersSelected = true;
                    StatusText1 = _services.AppCache.State.SelectedStatusValues.FirstOrDefault();
                    break;
                case 2:
                    IsSelected1 = true;
                    IsSelected2 = true;
                    FiltersSelected = true;
                    IsSelectedCount = false;
                    StatusText1 = _services.AppCache.State.SelectedStatusValues.FirstOrDefault();
                    StatusText2 = _services.AppCache.State.SelectedStatusValues[1];
                    break;
                default:
                    IsSelected1 = true;
                    IsSelected2 = true;
                    FiltersSelected = true;
                    IsSelectedCount = true;
                    StatusText1 = _services.AppCache.State.SelectedStatusValues.FirstOrDefault();
                    StatusText2 = _services.AppCache.State.SelectedStatusValues[1];
                    XCount = _services.AppCache.State.SelectedStatusValues.Count - 2;
                    StatusText3 = "+" + XCount.ToString() + " More";
                    break;
            }
        }

        /// <summary>
        /// Toggles one filter while the filter popup is open. The matching FilterModel flips
        /// IsSelected, and its value is added to or removed from SelectedStatusValues. Nothing is
        /// saved or reapplied here; ShowFilter does that when the popup closes. ForEach on the
        /// ObservableCollection is the MoreLinq extension.
        /// </summary>
        private Task FilterStatusTapped(object obj)
        {
            FilterStatusList.ForEach(item =>
            {
                if (item.FilterValue.Equals(obj))
                {
                    if (!item.IsSelected)
                    {
                        item.IsSelected = true;
                        SelectedStatusValues.Add(item.FilterValue);
                    }
                    else
                    {
                        item.IsSelected = false;
                        SelectedStatusValues.Remove(item.FilterValue);
                    }
                }
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the platform email composer addressed to the tapped email and records an analytics
        /// event. A device without email support gets the mailbox failure error. On iOS, an
        /// exception whose text mentions System.UriFormatException leads to a second compose with
        /// an empty recipient. Other exceptions go to HandleUIError.
        /// </summary>
        private async Task EmailTapped(string email)
        {
            try
            {
                EmailMessage message = new()
                {
                    To = new List<string> { email }
                };

                TrackEventDetails(EventNameConstant.EmailHyperlink, "Redirected to email app", "email_id", email);

                await Microsoft.Maui.ApplicationModel.Communication.Email.Default.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                AppErrorService.AddError(ErrorConstants.MailBoxFailureMessage,
                                         ViewModelError.ErrorAction.OkButton,
                                         ViewModelError.ErrorSeverity.Error);

                await AppErrorService.ProcessErrors();
            }
            catch (Exception ex)
            {
                if (ex.ToString().Contains("System.UriFormatException") && DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    var message = new EmailMessage(String.Empty, String.Empty, new[] { "" });
                    await Microsoft.Maui.ApplicationModel.Communication.Email.Default.ComposeAsync(message);
                } else
                {
                    // Other error has occurred.
                    HandleUIError(ex, true);
                }
            }
        }

        /// <summary>
        /// Applies a successful revoke to the local lists when the server sets DoRevoke, and
        /// otherwise reloads everything. The Revoked status value and colour come from
        /// FilterStatusList; if no filter has that text, the card gets an empty status and a null
        /// colour. Full-access cards match on InvitationId, file-level cards on InvitationId and
        /// FileId, and matched cards lose their revoke and resend actions.
        /// </summary>
        private async Task HandleRevokedInvite(dynamic actionResponse, bool fullInviteTapped, FullAccessInfo fullItem, FileLevelInfo fileItem)
        {
            if (actionResponse.Data.Item1.DoRevoke)
            {
                Color circleColor = null;
                string inviteStatus = string.Empty;
                foreach (var item in FilterStatusList)
                {
                    // FilterText and FilterValue hold the same status string, so looking up the
                    // Revoked text yields the exact value that FilterList and the sorts compare
                    // against.
                    if (item.FilterText == ApplicationConstant.Revoked)
                    {
                        inviteStatus = item.FilterValue;
                        circleColor = item.CircleColor;
                        break;
                    }
                }

                if (fullInviteTapped)
                {
                    TeamsFullAccessFilteredList.Where(full => full.InvitationId.Equals(fullItem.InvitationId))
                                   .ForEach(full =>
                                    {
                                        full.InviteStatus = inviteStatus;
                                        full.CircleColor = circleColor;
                                        full.ShowRevoke = false;
                                        full.ShowResendInvite = false;
                                    });
                    // Resorting also removes the revoked card from the tab when the Revoked status
                    // is not among SelectedStatusValues, because the sort keeps only selected
                    // statuses.
                    TeamsFullAccessFilteredList = SortFullAccessByStatus(TeamsFullAccessFilteredList);
                    // Makes the next refresh republish these patched lists instead of refetching.
                    // IsRefreshing is then set to true below.
                    InviteCardActionTapped = true;
                }
                else
                {
                    TeamsFileLevelFilteredList.Where(file => file.InvitationId.Equals(fileItem.InvitationId) && file.FileId.Equals(fileItem.FileId))
                               .ForEach(file =>
                                {
                                    file.InviteStatus = inviteStatus;
                                    file.CircleColor = circleColor;
                                    file.ShowRevoke = false;
                                    file.ShowResendInvite = false;
                                });
                    TeamsFileLevelFilteredList = SortFileLevelByStatus(TeamsFileLevelFilteredList);
                    InviteCardActionTapped = true;
                }
                IsRefreshing = true;
            }
            else
            {
                await GetTeamsDashboardInfo();
            }
        }

        /// <summary>
        /// Asks for confirmation, then sends a Revoked action for the card through
        /// TeamsInvitorAction, with all details in the header dictionary and no request body. It
        /// returns true only when the user cancels or dismisses the confirmation.
        /// InviteCardPowerMenuTapped is cleared on every path so the card menu can open again.
        /// </summary>
        private async Task<bool> RevokeAccess(bool fullInviteTapped, FullAccessInfo fullItem, FileLevelInfo fileItem)
        {
            try
            {
                var response = await AppPopupInputService.ShowMessageOkCancelAlertPopup(TeamsScreenConstant.RevokeAlertTitle, TeamsScreenConstant.RevokeAlertMessage, "Revoke", "Cancel");
                if (response == null || response.Equals("Cancel"))
                {
                    InviteCardPowerMenuTapped = false;
                    return true;
                }

                AppSpinner.ShowLoading();

                // Full-access revokes send FileId 0 and a null property address. File-level
                // revokes send the file's address and city/state/zip joined by a comma.
                var headerRequestInfo = new Dictionary<string, object>
                {
                    [ApplicationConstant.DeviceType] = App.DeviceType,
                    [ApplicationConstant.DeviceDensity] = App.DeviceDensity,
                    ["InvitationId"] = fullInviteTapped ? fullItem.InvitationId.ToString() : fileItem.InvitationId.ToString(),
                    ["InviteeAgentMobileNumber"] = fullInviteTapped ? fullItem.InvitedAgentMobileNumber : fileItem.InvitedAgentMobileNumber,
                    ["Propertyaddress"] = fullInviteTapped ? null : fileItem.InvitedPropertyAddress + "," + fileItem.InvitedPropertyCityStateZip,
                    ["FileId"] = fullInviteTapped ? 0 : fileItem.FileId,
                    ["FullAccess"] = fullInviteTapped,
                    [ApplicationConstant.AccessToken] = _services.AppCache.State.AuthInfo.AccessToken,
                    [ApplicationConstant.TenantType] = _services.AppCache.State.CurrentTenantDetails.TenantType,
                };

                var actionResponse = await _services.TeamsService.TeamsInvitorAction(null, headerRequestInfo, null, null, false, ApplicationConstant.Revoked, UserInfo);

                AppSpinner.HideLoading();

                // The local update waits for the success popup to close. A Failure status gets a
                // try-again alert, and a TokenExpired error starts re-authentication. Any other
                // response only clears the menu flag.
                if (actionResponse.Data.Item1 != null && actionResponse.Data.Item1.Status.Equals(ApplicationConstant.Success))
                {
                    var popupResponse = await AppPopupInputService.ShowMessageOkAlertPopup(TeamsScreenConstant.RevokeSuccessTitle, TeamsScreenConstant.RevokeSuccessMessage, TeamsScreenConstant.Close);
                    if(popupResponse == null || popupResponse.Equals(TeamsScreenConstant.Close))
                    {
                        await HandleRevokedInvite(actionResponse, fullInviteTapped, fullItem, fileItem);
                    }

                }
                else if (actionResponse.Data.Item1 != null && actionResponse.Data.Item1.Status.Equals(ApplicationConstant.Failure))
                {
                    await AppPopupInputService.ShowMessageOkAlertPopup(ApplicationConstant.Alert, ApplicationConstant.TryAgainLater, ApplicationConstant.OK);
                    InviteCardPowerMenuTapped = false;

                }
                else if (actionResponse.ErrorMessage != null && actionResponse.ErrorMessage == ApplicationConstant.TokenExpired)
                {
                    await TokenExpiredReAuthentication();
                    InviteCardPowerMenuTapped = false;
                }

                InviteCardPowerMenuTapped = false;
            }
            catch (Exception ex)
            {
                // Exceptions from the popups or the request are logged, the spinner is hidden and
                // a try-again alert is shown. The menu flag is cleared after the catch.
                AppLogger.LogException(ex);
                AppSpinner.HideLoading();
                await AppPopupInputService.ShowMessageOkAlertPopup(ApplicationConstant.Alert, ApplicationConstant.TryAgainLater, ApplicationConstant.OK);
            }

            InviteCardPowerMenuTapped = false;
            return false;
        }

        /// <summary>
        /// Opens the action menu for a tapped invite card. The card's runtime type name decides
        /// whether it is full access; anything else is treated as FileLevelInfo. The menu offers
        /// only the actions allowed by the card's ShowRevoke, ShowResendInvite and ShowEdit flags.
        /// </summary>
        private async Task InviteCardPowerButtonTapped(object item)
        {
            // While a menu or its action is still running, further taps are ignored.
            if (InviteCardPowerMenuTapped)
                return;

            InviteCardPowerMenuTapped = true;

            System.Type sType = item.GetType();

            // Both locals start as blank objects, so the one that does not match the card is
            // passed on as an empty instance rather than null.
            FullAccessInfo fullItem = new();
            FileLevelInfo fileItem = new();
            bool fullInviteTapped;
            if (sType.FullName.Contains("FullAccessInfo"))
            {
                fullInviteTapped = true;
                fullItem = item as FullAccessInfo;
            }
            else
            {
                fullInviteTapped = false;
                fileItem = item as FileLevelInfo;
            }

            List<dynamic> inviteMenuList = PopUpHelper.GetInviteMenuOptionList(fullInviteTapped ? fullItem.ShowRevoke : fileItem.ShowRevoke,
                                                                               fullInviteTapped ? fullItem.ShowResendInvite : fileItem.ShowResendInvite,
                                                                               fullInviteTapped ? fullItem.ShowEdit : fileItem.ShowEdit);
            object selectedOption = new();
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                selectedOption = await AppPopupInputService.ShowInputSelectionPopup(string.Empty, inviteMenuList);
            });

            // A "Close" string means the menu was dismissed.
            if (selectedOption is string && (selectedOption as string).Equals("Close"))
            {
                InviteCardPowerMenuTapped = false;
                return;
            }

            // Any other result is treated as an Item. Its Text selects revoke or resend, and any
            // other text falls through to edit.
            Item itemText = selectedOption as Item;
            if (itemText.Text.Equals("Revoke Access"))
            {
                await RevokeAccess(fullInviteTapped, fullItem, fileItem);
            }
            else if (itemText.Text.Equals("Resend Invite"))
            {
                await ResendInviteButtonTapped(item);
                // Resend manages its own flag, so the menu flag is cleared here. Revoke clears it
                // itself, and edit leaves it set until the edit popup is cancelled or saved.
                InviteCardPowerMenuTapped = false;
            }
            else
            {
                await EditTeamsContact(item, fullInviteTapped, fullItem, fileItem);
            }
        }

        /// <summary>
        /// Prefills the edit popup from the card, remembers the card and its type for
        /// TeamsEditContactTapped, and shows the popup centred. Both boolean arguments are true
        /// when the card's status is not Pending. Only Cancel or a null result clears the menu flag
        /// here.
        /// </summary>
        private async Task EditTeamsContact(object item, bool fullInviteTapped, FullAccessInfo fullItem, FileLevelInfo fileItem)
        {
            EditTappedItem = item;
            // Cleared explicitly because the text setters below clear it only when a value
            // actually changes.
            EditContactErrorText = string.Empty;
            EditContactNameText = fullInviteTapped ? fullItem.InvitedAgentName : fileItem.InvitedAgentName;
            EditContactEmailText = fullInviteTapped ? fullItem.InvitedAgentEmail : fileItem.InvitedAgentEmail;
            EditContactPhoneText = fullInviteTapped ? fullItem.InvitedAgentMobileNumber : fileItem.InvitedAgentMobileNumber;
            EditContactFullChecked = fullInviteTapped;
            TeamsEditContactVerticalOptions = LayoutOptions.Center;

            var response = await AppPopupInputService.ShowTeamsEditContactAlertPopup(TeamsScreenConstant.EditAlertTitle, !(fullInviteTapped ? fullItem.InviteStatus.Equals(ApplicationConstant.Pending) : fileItem.InviteStatus.Equals(ApplicationConstant.Pending)), !(fullInviteTapped ? fullItem.InviteStatus.Equals(ApplicationConstant.Pending) : fileItem.InviteStatus.Equals(ApplicationConstant.Pending)), "Cancel", "Save");
            if (response == null || response.Equals("Cancel"))
            {
                InviteCardPowerMenuTapped = false;
            }
        }

        /// <summary>
        /// Resends a card's invitation after two checks. First, a card whose ReSendCount is at or
        /// above MaxResendCount gets the limit alert; with a limit of 3, a count of 3 stops here.
        /// Then the user must confirm. The request names the current user as primary agent and the
        /// card's invitee as the only teammate, with Pending as the status, ReInvited as the
        /// action, and FileId 0 for full access.
        /// </summary>
        private async Task ResendInviteButtonTapped(object item)
        {
            try
            {
                if (ResendInviteTapped)
                    return;

                ResendInviteTapped = true;

                System.Type sType = item.GetType();
                FullAccessInfo fullItem = new();
                FileLevelInfo fileItem = new();
                bool fullInviteTapped;
                if (sType.FullName.Contains("FullAccessInfo"))
                {
                    fullInviteTapped = true;
                    fullItem = item as FullAccessInfo;
                }
                else
                {
                    fullInviteTapped = false;
                    fileItem = item as FileLevelInfo;
                }

                if ((fullInviteTapped ? fullItem.ReSendCount : fileItem.ReSendCount) >= MaxResendCount)
                {
                    var popupResponse = await AppPopupInputService.ShowMessageOkAlertPopup("Alert", ApplicationConstant.ResendInvitelimitReached, ApplicationConstant.OK);
                    // Only OK or a dismissed alert ends the flow here. Any other popup result
                    // continues to the confirmation step.
                    if (popupResponse == null || popupResponse.Equals(ApplicationConstant.OK))
                    {
                        ResendInviteTapped = false;
                        return;
                    }
                }

                var response = await AppPopupInputService.ShowMessageOkCancelAlertPopup(TeamsScreenConstant.ResendAlertTitle, TeamsScreenConstant.ResendAlertMessage, TeamsScreenConstant.ResendAlertOk, TeamsScreenConstant.ResendAlertCancel);
                if (response == null || response.Equals(TeamsScreenConstant.ResendAlertCancel))
                {
                    ResendInviteTapped = false;
                    return;
                }

                TeamsInviteRequest reInviteReqInfo = new()
                {
                    PrimaryAgentUserId = Convert.ToInt32(_services.AppCache.State.UserInfo.UserId),
                    PrimaryAgentMobileNumber = _services.AppCache.State.UserInfo.Phone,
                    TeamAgents = new List<Teammate>(1)
                    {
                        new() {
                            Name = fullInviteTapped ? fullItem.InvitedAgentName : fileItem.InvitedAgentName,
                            Email = fullInviteTapped ? fullItem.InvitedAgentEmail : fileItem.InvitedAgentEmail,
                            MobileNumber = fullInviteTapped ? fullItem.InvitedAgentMobileNumber : fileItem.InvitedAgentMobileNumber
                        }
                    },
                    IsFullAccess = fullInviteTapped,
                    InviteStatus = TeamsScreenConstant.Pending,
                    PropertyInfo = null,
                    UserData = new UserInfoForEmail()
                    {
                        FirstName = _services.AppCache.State.UserInfo.FirstName,
                        LastName = _services.AppCache.State.UserInfo.LastName,
                        Email = _services.AppCache.State.UserInfo.Email,
                        Phone = _services.AppCache.State.UserInfo.Phone,
                        Company = _services.AppCache.State.UserInfo.Company,
                        CompanyName = _services.AppCache.State.UserInfo.CompanyName
                    },
                    ReInviteInfo = new ReInviteInfo()
                    {
                        InvitationId = fullInviteTapped ? fullItem.InvitationId.ToString() : fileItem.InvitationId.ToString(),
                        Action = TeamsScreenConstant.ReInvited,
                        UserId = _services.AppCache.State.UserInfo.UserId,
                        FileId = fullInviteTapped ? 0 : fileItem.FileId,
                        IsFullAccess = fullInviteTapped
                    }
                };

                AppSpinner.ShowLoading();
                var actionResponse = await _services.TeamsService.TeamAgentReInvite(reInviteReqInfo,
                                                                                    App.DeviceDensity,
                                                                                    App.DeviceType,
                                                                                    _services.AppCache.State.UserInfo,
                                                                                    _services.AppCache.State.AuthInfo.AccessToken,
                                                                                    _services.AppCache.State.CurrentTenantDetails.TenantType);
                AppSpinner.HideLoading();

                // HandleResendInvite shows the result and patches the local lists. The flag is
                // cleared afterwards so another resend can start.
                await HandleResendInvite(actionResponse, fullInviteTapped, fullItem, fileItem);

                ResendInviteTapped = false;
            }
            catch (Exception ex)
            {
                // On any exception the flag is cleared so the card can be tried again.
                AppLogger.LogException(ex);
                ResendInviteTapped = false;
            }
        }

        /// <summary>
        /// Reacts to the resend response. On Success, once the popup closes, the card takes the
        /// Pending filter's status value and colour (empty and null if no filter has that text).
        /// InviteCardActionTapped and IsRefreshing are then set, as after a revoke. Failure shows a
        /// try-again alert and TokenExpired starts re-authentication; any other response does
        /// nothing.
        /// </summary>
        private async Task HandleResendInvite(ServiceResponse<(TeamsInviteResponse, Error)> actionResponse, bool fullInviteTapped, FullAccessInfo fullItem, FileLevelInfo fileItem)
        {
            if (actionResponse.Data.Item1 != null && actionResponse.Data.Item1.Status.Equals(ApplicationConstant.Success))
            {
                var popupResponse = await AppPopupInputService.ShowMessageOkAlertPopup(TeamsScreenConstant.ResendSuccessTitle, TeamsScreenConstant.ResendSuccessMessage, TeamsScreenConstant.Close);
                if (popupResponse == null || popupResponse.Equals(TeamsScreenConstant.Close))
                {
                    Color circleColor = null;
                    string inviteStatus = string.Empty;
                    foreach (var item in FilterStatusList)
                    {
                        if (item.FilterText == ApplicationConstant.Pending)
                        {
                            inviteStatus = item.FilterValue;
                            circleColor = item.CircleColor;
                            break;
                        }
                    }

                    HandleFullAccessOrFileLevelTapped(fullInviteTapped, fullItem, inviteStatus, circleColor, fileItem);

                    InviteCardActionTapped = true;
                    IsRefreshing = true;
                }
            }
            else if (actionResponse.Data.Item1 != null && actionResponse.Data.Item1.Status.Equals(ApplicationConstant.Failure))
            {
                await AppPopupInputService.ShowMessageOkAlertPopup(ApplicationConstant.Alert, ApplicationConstant.TryAgainLater, ApplicationConstant.OK);
                ResendInviteTapped = false;
            }
            else if (actionResponse.ErrorMessage != null && actionResponse.ErrorMessage == ApplicationConstant.TokenExpired)
            {
                await TokenExpiredReAuthentication();
                ResendInviteTapped = false;
            }
        }

        /// <summary>
        /// Marks the resent card as freshly invited in the filtered list and resorts it.
        /// Full-access cards match on InvitationId. File-level cards also match on InvitationId
        /// alone, so every file-level card under that invitation is updated, but only if its status
        /// is already the Pending value or Expired. Each updated card gets resend and revoke
        /// actions, the current date and a ReSendCount one higher.
        /// </summary>
        private void HandleFullAccessOrFileLevelTapped(bool fullInviteTapped, FullAccessInfo fullItem, string inviteStatus, Color circleColor, FileLevelInfo fileItem)
        {
            if (fullInviteTapped)
            {
                TeamsFullAccessFilteredList.ForEach(full =>
                {
                    if (full.InvitationId.Equals(fullItem.InvitationId))
                    {
                        full.InviteStatus = inviteStatus;
                        full.CircleColor = circleColor;
                        full.ShowResendInvite = true;
                        // The "/" in a custom format is the culture's date separator, so Replace
                        // turns a '-' separator back into '/'.
                        full.InvitedDate = GetEstDateTime().ToString("MM/dd/yyyy").Replace('-', '/');
                        full.InvitedDateTime = GetEstDateTime();
                        full.ShowRevoke = true;
                        full.ReSendCount++;
                    }
                });
                // The sort orders each status group newest first, so the card's new
                // InvitedDateTime decides its place.
                TeamsFullAccessFilteredList = SortFullAccessByStatus(TeamsFullAccessFilteredList);
            }
            else
            {
                TeamsFileLevelFilteredList.ForEach(file =>
                {
                    if (file.InvitationId.Equals(fileItem.InvitationId))
                    {
                        if (file.InviteStatus.Equals(inviteStatus) || file.InviteStatus.Equals(ApplicationConstant.Expired))
                        {
                            file.InviteStatus = inviteStatus;
                            file.CircleColor = circleColor;
                            file.ShowResendInvite = true;
                            file.ShowRevoke = true;
                            file.InvitedDate = GetEstDateTime().ToString("MM/dd/yyyy").Replace('-', '/');
                            file.InvitedDateTime = GetEstDateTime();
                            file.ReSendCount++;
                        }
                    }
                });
                TeamsFileLevelFilteredList = SortFileLevelByStatus(TeamsFileLevelFilteredList);
            }
        }

        /// <summary>
        /// Enables the Save button only while name, email and phone are all non-empty, using the
        /// backgroundColor resource for its text; otherwise the button is disabled and greyed out.
        /// </summary>
        private void TeamsEditContactEntryTextChanged()
        {
            if (!string.IsNullOrEmpty(EditContactNameText) &&
                !string.IsNullOrEmpty(EditContactEmailText) &&
                !string.IsNullOrEmpty(EditContactPhoneText))
            {
                EditContactButtonIsEnabled = true;
                EditContactButtonTextColor = (Color)ApplicationExtensions.Current.Resources["backgroundColor"];
            }
            else
            {
                EditContactButtonIsEnabled = false;
                EditContactButtonTextColor = Colors.Gray;
            }
        }

        private void TeamsEditContactEntryFocused()
        {
            // On phones, and on tablets in landscape, a focused entry moves the edit popup to the
            // top; unfocusing centres it again. Orientation is compared by its enum name.
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone || (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet && DeviceDisplay.Current.MainDisplayInfo.Orientation.ToString() == "Landscape"))
            {
                TeamsEditContactVerticalOptions = LayoutOptions.Start;
            }
        }

        private void TeamsEditContactEntryUnFocused()
        {
            TeamsEditContactVerticalOptions = LayoutOptions.Center;
        }

        /// <summary>
        /// Checks the edited email and phone and returns the first error message, or an empty
        /// string when both pass. An empty email or phone skips its check. The phone must also
        /// differ from the current user's own number. The message is also stored in
        /// EditContactErrorText.
        /// </summary>
        string ValidateEmailPhone()
        {
            // To check whether it is valid Email
            if (!string.IsNullOrEmpty(EditContactEmailText.Trim()) && !ValidationHelpers.IsValidEmail(EditContactEmailText.Trim()))
            {
                EditContactErrorText = ApplicationConstant.NotValidEmail;
                return EditContactErrorText;
            }
            // check valid Phone Number
            if (!string.IsNullOrEmpty(EditContactPhoneText.Trim()))
            {
                if (!ValidationHelpers.IsValidPhoneNumber(EditContactPhoneText.Trim()))
                {
                    EditContactErrorText = ApplicationConstant.NotValidMobile;
                    return EditContactErrorText;
                }

                // Should not allow a user to add own mobile as a part of file/full share
                if (EditContactPhoneText.Trim() == _services.AppCache.State.UserInfo.Phone)
                {
                    EditContactErrorText = ApplicationConstant.MobileNumberMatches;
                    return EditContactErrorText;
                }
            }
            return "";
        }
        
        /// <summary>
        /// Save handler of the edit popup. When the card is Pending and its email or phone changed,
        /// the new contact is validated locally and then by TeamsValidateAgentAccess before the
        /// popup closes. The edit is sent through TeamsInvitorAction only if the name, email or
        /// phone differs from the card. HandleTeamsInviterActionResponse handles the reply and
        /// reloads the dashboard on success.
        /// </summary>
        private async Task TeamsEditContactTapped()
        {
            try
            {
                // Cleared at the start so the card menu works again whichever way the save ends.
                InviteCardPowerMenuTapped = false;

                EditContactErrorText = string.Empty;
                FullAccessInfo fullItem = new();
                FileLevelInfo fileItem = new();
                if (EditContactFullChecked)
                {
                    fullItem = EditTappedItem as FullAccessInfo;
                }
                else
                {
                    fileItem = EditTappedItem as FileLevelInfo;
                }

                bool isEmailorPhoneChanged = false;
                var oldEmailId = EditContactFullChecked ? fullItem?.InvitedAgentEmail : fileItem?.InvitedAgentEmail;
                var oldPhone = EditContactFullChecked ? fullItem?.InvitedAgentMobileNumber : fileItem?.InvitedAgentMobileNumber;

                // Ordinal string comparison against the card's stored values. A change to either
                // email or phone makes the request carry re-invite details.
                if (EditContactEmailText != oldEmailId || EditContactPhoneText != oldPhone)
                {
                    isEmailorPhoneChanged = true;
                }

                // if not editable then no ned to call TeamsValidateAgentAccess 
                if ((EditContactFullChecked ? fullItem?.InviteStatus == ApplicationConstant.Pending : fileItem.InviteStatus == ApplicationConstant.Pending) && isEmailorPhoneChanged)
                {
                    EditContactErrorText = ValidateEmailPhone();
                    if (!string.IsNullOrEmpty(EditContactErrorText))
                        return;

                    var teamsValidateAgentAccessRequest = new TeamsValidateAgentAccessRequest()
                    {
                        PrimaryAgentUserId = Convert.ToInt32(_services.AppCache.State.UserInfo.UserId),
                        TeamAgents = new Teammate()
                        {

                            Name = EditContactNameText,
                            MobileNumber = EditContactPhoneText,
                            Email = EditContactEmailText,
                        },
                        IsFullAccess = EditContactFullChecked
                    };

                    // For file-level edits, every card in the filtered list that shares the
                    // InvitationId adds its property address and order reference to the validation
                    // request.
                    if (!EditContactFullChecked)
                    {
                        List<TeamsProperties> teamsProperties = new List<TeamsProperties>();

                        TeamsFileLevelFilteredList.Where(item => item.InvitationId.Equals(fileItem?.InvitationId)).ForEach(item =>
                        {
                            TeamsProperties teamsProperty = new TeamsProperties();
                            teamsProperty.PropertyAddress = item.InvitedPropertyAddress;
                            teamsProperty.OrderRefNumber = item.OrderRefNum;
                            teamsProperties.Add(teamsProperty);
                        });
                        teamsValidateAgentAccessRequest.PropertyInfo = teamsProperties;
                    }

                    var validInviteResponse = await _services.TeamsService.TeamsValidateAgentAccess(teamsValidateAgentAccessRequest,
                                                                                                         App.DeviceDensity,
                                                                                                         App.DeviceType,
                                                                                                         _services.AppCache.State.UserInfo,
                                                                                                         _services.AppCache.State.AuthInfo.AccessToken,
                                                                                                         _services.AppCache.State.CurrentTenantDetails.TenantType);

                    TrackEventDetails(EventNameConstant.SaveContactButton, validInviteResponse.ToString(),
                                   ApplicationConstant.AnalyticsUserId, _services.AppCache.State.UserInfo.UserId);

                    // A false result means the popup is either still open with an error or already
                    // closed, so nothing more happens.
                    if (!await HandleValidInviteResponse(validInviteResponse))
                    {
                        return;
                    }
                }

                // Reached once validation has passed or was not needed. The popup closes before
                // the change check, so an unchanged save simply closes it.
                await AppPopupInputService.CloseLastPopup();

                InviteCardPowerButtonTappedCommand = new CustomDelegateTimerCommand<object>(InviteCardPowerButtonTapped, (item) => true); //need to re-initlaize command after popup is resolved for edit popup

                // Chek for if there is a change 
                if (!(EditContactNameText == (EditContactFullChecked ? fullItem?.InvitedAgentName : fileItem?.InvitedAgentName) ? isEmailorPhoneChanged ? true : false : true))
                {
                    return;
                }

                var reInviteReqInfo = new TeamsInviteRequest();
                // A name-only edit sends an empty TeamsInviteRequest; the request is filled only
                // when email or phone changed.
                reInviteReqInfo = PrepareTeamsInviteRequestInfo(reInviteReqInfo, isEmailorPhoneChanged, fullItem, fileItem);

                AppSpinner.ShowLoading();
                // The header carries the edited phone number rather than the card's original, and
                // a null property address.
                var headerRequestInfo = new Dictionary<string, object>
                {
                    [ApplicationConstant.DeviceType] = App.DeviceType,
                    [ApplicationConstant.DeviceDensity] = App.DeviceDensity,
                    ["InvitationId"] = EditContactFullChecked ? fullItem.InvitationId.ToString() : fileItem.InvitationId.ToString(),
                    ["InviteeAgentMobileNumber"] = EditContactPhoneText,
                    ["Propertyaddress"] = null,
                    ["FileId"] = EditContactFullChecked? 0 : fileItem.FileId,
                    ["FullAccess"] = EditContactFullChecked,
                    [ApplicationConstant.AccessToken] = _services.AppCache.State.AuthInfo.AccessToken,
                    [ApplicationConstant.TenantType] = _services.AppCache.State.CurrentTenantDetails.TenantType
                };

                // _editContactEmailText is the field behind EditContactEmailText, so both hold the
                // same value.
                var actionResponse = await _services.TeamsService.TeamsInvitorAction(reInviteReqInfo, headerRequestInfo, EditContactNameText, _editContactEmailText, isEmailorPhoneChanged, TeamsScreenConstant.Edit, UserInfo);

                AppSpinner.HideLoading();

                TrackEventDetails("edit_name", $"edit_name_for_InvitationId: {(EditContactFullChecked ? fullItem.InvitationId.ToString() : fileItem.InvitationId.ToString())}", ApplicationConstant.AnalyticsUserId, _services.AppCache.State.UserInfo.UserId);

                await HandleTeamsInviterActionResponse(actionResponse);
            }
            catch (Exception e)
            {
                HandleUIError(e, true);
            }

        }

        /// <summary>
        /// Fills a re-invite request only when email or phone changed, with the current user as
        /// primary agent and the edited contact as the single teammate. It uses Pending as the
        /// status, ReInvited as the action, and FileId 0 for full access. Otherwise the passed
        /// request is returned untouched.
        /// </summary>
        private TeamsInviteRequest PrepareTeamsInviteRequestInfo(TeamsInviteRequest reInviteReqInfo, bool isEmailorPhoneChanged, FullAccessInfo fullItem, FileLevelInfo fileItem)
        {
            if (isEmailorPhoneChanged)
            {
                reInviteReqInfo.PrimaryAgentUserId = Convert.ToInt32(_services.AppCache.State.UserInfo.UserId);
                reInviteReqInfo.PrimaryAgentMobileNumber = _services.AppCache.State.UserInfo.Phone;
                reInviteReqInfo.TeamAgents = new List<Teammate>(1)
                {
                    new Teammate(){ 
                        Name = EditContactNameText,
                        Email = EditContactEmailText,
                        MobileNumber = EditContactPhoneText
                    }
                };
                reInviteReqInfo.IsFullAccess = EditContactFullChecked;
                reInviteReqInfo.InviteStatus = TeamsScreenConstant.Pending;
                reInviteReqInfo.PropertyInfo = null;
                reInviteReqInfo.UserData = new UserInfoForEmail()
                {
                    FirstName = _services.AppCache.State.UserInfo.FirstName,
                    LastName = _services.AppCache.State.UserInfo.LastName,
                    Email = _services.AppCache.State.UserInfo.Email,
                    Phone = _services.AppCache.State.UserInfo.Phone,
                    Company = _services.AppCache.State.UserInfo.Company,
                    CompanyName = _services.AppCache.State.UserInfo.CompanyName
                };
                reInviteReqInfo.ReInviteInfo = new ReInviteInfo()
                {
                    InvitationId = EditContactFullChecked ? fullItem.InvitationId.ToString() : fileItem.InvitationId.ToString(),
                    Action = TeamsScreenConstant.ReInvited,
                    UserId = _services.AppCache.State.UserInfo.UserId,
                    FileId = EditContactFullChecked ? 0 : fileItem.FileId,
                    IsFullAccess = EditContactFullChecked
                };
            }

            return reInviteReqInfo;
        }

        /// <summary>
        /// Interprets the server's validation of an edited contact and returns true only when
        /// saving may continue. TokenExpired closes the popup and re-authenticates. Any other error
        /// message is shown inside the still-open popup through EditContactErrorText. An invalid
        /// invite closes the popup and shows the server's ResponseMessage.
        /// </summary>
        private async Task<bool> HandleValidInviteResponse(ServiceResponse<(TeamsValidateAgentAccessResponse, Error)> validInviteResponse)
        {
            if (validInviteResponse.ErrorMessage == ApplicationConstant.TokenExpired)
            {
                await AppPopupInputService.CloseLastPopup();

                InviteCardPowerButtonTappedCommand = new CustomDelegateTimerCommand<object>(InviteCardPowerButtonTapped, (item) => true); //need to re-initlaize command after popup is resolved for edit popup

                await TokenExpiredReAuthentication();
                return false;
            }

            if (!string.IsNullOrEmpty(validInviteResponse.ErrorMessage))
            {
                EditContactErrorText = validInviteResponse.ErrorMessage;
                return false;
            }

            if (!validInviteResponse.Data.Item1.IsValidInvite)
            {
                InviteCardPowerMenuTapped = false;

                await AppPopupInputService.CloseLastPopup();

                InviteCardPowerButtonTappedCommand = new CustomDelegateTimerCommand<object>(InviteCardPowerButtonTapped, (item) => true); //need to re-initlaize command after popup is resolved for edit popup

                await AppPopupInputService.ShowMessageOkAlertPopup(ApplicationConstant.Alert, validInviteResponse.Data.Item1.ResponseMessage, ApplicationConstant.OK);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles the result of an edit. Success stops the refresh indicator and reloads the
        /// dashboard on the main thread. A Failure with a ValidationMessage shows it and reloads,
        /// while a Failure without one shows a try-again alert. TokenExpired starts
        /// re-authentication.
        /// </summary>
        private async Task HandleTeamsInviterActionResponse(ServiceResponse<(TeamsActionResponse, Error)> actionResponse)
        {
            if (actionResponse.Data.Item1 != null && actionResponse.Data.Item1.Status.Equals(ApplicationConstant.Success))
            {
                IsRefreshing = false;
                // IsRefreshing is cleared first so that GetTeamsDashboardInfo shows its own
                // spinner for this reload.
                await ThreadingHelpers.InvokeOnMainThreadAsync(GetTeamsDashboardInfo);

            }
            else if (actionResponse.Data.Item1 != null && actionResponse.Data.Item1.Status.Equals(ApplicationConstant.Failure) && actionResponse.Data.Item1.ValidationMessage != null)
            {
                await AppPopupInputService.ShowMessageOkAlertPopup(ApplicationConstant.Alert, actionResponse.Data.Item1.ValidationMessage, ApplicationConstant.OK);
                await GetTeamsDashboardInfo();
            }
            else if (actionResponse.Data.Item1 != null && actionResponse.Data.Item1.Status.Equals(ApplicationConstant.Failure))
            {
                await AppPopupInputService.ShowMessageOkAlertPopup(ApplicationConstant.Alert, ApplicationConstant.TryAgainLater, ApplicationConstant.OK);
            }
            else if (actionResponse.ErrorMessage != null && actionResponse.ErrorMessage == ApplicationConstant.TokenExpired)
            {
                await TokenExpiredReAuthentication();
            }
        }

        /// <summary>
        /// Orders cards by the position of their status in FilterStatusList, newest InvitedDateTime
        /// first within each status, then keeps only statuses present in SelectedStatusValues.
        /// Cards whose status has no filter entry are dropped. Example: filters Pending, Accepted,
        /// Revoked with Pending and Revoked selected turn cards A Accepted, B Pending older, C
        /// Pending newer, D Revoked into C, B, D.
        /// </summary>
        private List<FullAccessInfo> SortFullAccessByStatus(List<FullAccessInfo> teamsListView)
        {
            List<FullAccessInfo> concatInviteList = new();
            FilterStatusList.ForEach(filter =>
            {
                if (teamsListView.Exists(x => x.InviteStatus == filter.FilterValue))
                {
                    var InviteList = teamsListView.Where(x => x.InviteStatus == filter.FilterValue).OrderByDescending(x => x.InvitedDateTime).ToList();
                    concatInviteList = concatInviteList.Concat(InviteList).ToList();
                }
            });

            List<FullAccessInfo> statusResponse = new();
            foreach (var item in concatInviteList)
            {
                // A card is added once for every entry of SelectedStatusValues equal to its
                // status.
                SelectedStatusValues.ForEach(selectedItem =>
                {
                    if (item.InviteStatus.Equals(selectedItem))
                    {
                        statusResponse.Add(item);
                    }
                });
            }
            return statusResponse.ToList();
        }

        /// <summary>
        /// Applies the same ordering and selection rule as SortFullAccessByStatus to file-level
        /// cards.
        /// </summary>
        private List<FileLevelInfo> SortFileLevelByStatus(List<FileLevelInfo> teamsListView)
        {
            List<FileLevelInfo> concatInviteList = new();
            FilterStatusList.ForEach(filter =>
            {
                if (teamsListView.Exists(x => x.InviteStatus == filter.FilterValue))
                {
                    var InviteList = teamsListView.Where(x => x.InviteStatus == filter.FilterValue).OrderByDescending(x => x.InvitedDateTime).ToList();
                    concatInviteList = concatInviteList.Concat(InviteList).ToList();
                }
            });

            List<FileLevelInfo> statusResponse = new();

            foreach (var item in concatInviteList)
            {

                // Any() adds the card at most once, however many selected entries match.
                var result = SelectedStatusValues.Where(selectedItem => selectedItem.Equals(item.InviteStatus));
                if (result.Any())
                {
                    statusResponse.Add(item);
                }

            }
            return statusResponse.ToList();
        }
        #endregion private functions

        #region Interface Implementation
        /// <summary>
        /// Receives Shell query parameters. A non-empty query must contain both SelectedTab and
        /// CustomHeaderList, or the indexer throws KeyNotFoundException. Clearing the dictionary
        /// keeps Shell from applying the same values again when the page is returned to.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query != null && query.Count > 0)
            {
                SelectedTab = (string)query["SelectedTab"];
                CustomHeaderList = (List<ScrollableHeaderItemModel>)query["CustomHeaderList"];
                query.Clear();
            }
        }
        #endregion Interface Implementation

    }
}
