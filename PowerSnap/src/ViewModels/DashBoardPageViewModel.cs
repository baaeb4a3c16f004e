/*
 * Serves as the view model behind a dashboard page that lists quotes and file cards, shows a
 * calculator area, Teams invite prompts, date and file filters and a floating action button.
 * Nearly every bindable property stores its value and raises a change notification only when the
 * new value differs from the old, so the view is redrawn only on real changes. FilesTabTapped is
 * the main flow. It reads the auth state and either loads pending invites, or shows quotes only,
 * and may then open a pushed file. Otherwise it falls back in turn to OTP, biometric token refresh
 * or login confirmation. GetFileTabCount and the floating-button helpers spread service results
 * into shared badge and visibility state.
 */
using System;
using System.Runtime.CompilerServices;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Renvetor.ElneLia.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Input;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Devices;
using Renvetor.ELLETEC.Mobile.Core.Services;
using PowerSnap.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models.Enums;

namespace PowerSnap.ViewModels
{
    public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
    {

        #region Private Variables
        /// <summary>
        /// Backing field for the quote cards; it starts out null until a collection is assigned.
        /// </summary>
        private ObservableCollection<Quotes> _quotesList;

        public ObservableCollection<Quotes> QuotesList
        {
            get => _quotesList;
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check.
                // Assigning the same instance raises nothing, and edits to its items reach the
                // view only through the collection's own change events.
                if (Equals(_quotesList, value))
                {
                    return;
                }

                _quotesList = value;
                RaisePropertyChanged(nameof(QuotesList));
            }
        }

        /// <summary>
        /// Backing field for the file cards bound to the list view.
        /// </summary>
        private ObservableCollection<FileCardListResponse> _fileList;

        public ObservableCollection<FileCardListResponse> FileList
        {
            get => _fileList;
            set
            {
                if (Equals(_fileList, value))
                {
                    return;
                }

                _fileList = value;
                RaisePropertyChanged(nameof(FileList));
            }
        }

        /// <summary>
        /// Backing field for the error text shown for the file list.
        /// </summary>
        private string _fileError;

        public string FileError
        {
            get => _fileError;
            set
            {
                // Ordinal comparison treats "Error" and "error" as different, so a change in case
                // alone still notifies the view; null and null count as equal and raise nothing.
                if (string.Equals(_fileError, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fileError = value;
                RaisePropertyChanged(nameof(FileError));
            }
        }
        /// <summary>
        /// A second file-card collection, kept apart from FileList so each list can be replaced on
        /// its own.
        /// </summary>
        private ObservableCollection<FileCardListResponse> _collectionList;
        public ObservableCollection<FileCardListResponse> CollectionList
        {
            get => _collectionList;
            set
            {
                // Reference equality again: replacing the list with a new instance holding the
                // same cards still raises a notification.
                if (Equals(_collectionList, value))
                {
                    return;
                }
                _collectionList = value;
                RaisePropertyChanged(nameof(CollectionList));
            }
        }



        /// <summary>
        /// Layout bounds for the text block; the field name is spelled as it is bound, so any
        /// rename must change the binding too.
        /// </summary>
        private Rect _textAbsoulteLayoutBounds;
        public Rect TextAbsoulteLayoutBounds
        {
            get => _textAbsoulteLayoutBounds;
            set
            {
                // Rect is a value type with value equality, so a new Rect with the same X, Y,
                // width and height counts as unchanged and raises nothing.
                if (_textAbsoulteLayoutBounds == value)
                    return;

                _textAbsoulteLayoutBounds = value;
                RaisePropertyChanged(nameof(TextAbsoulteLayoutBounds));
            }
        }

        /// <summary>
        /// Layout bounds for an image on the dashboard, compared by value like the other bounds.
        /// </summary>
        private Rect _imageAbsoulteLayoutBounds;
        public Rect ImageAbsoulteLayoutBounds
        {
            get => _imageAbsoulteLayoutBounds;
            set
            {
                if (_imageAbsoulteLayoutBounds == value)
                    return;

                _imageAbsoulteLayoutBounds = value;
                RaisePropertyChanged(nameof(ImageAbsoulteLayoutBounds));
            }
        }

        /// <summary>
        /// Layout bounds for the company image, compared by value like the other bounds.
        /// </summary>
        private Rect _companyImageAbsoulteLayoutBounds;
        public Rect CompanyImageAbsoulteLayoutBounds
        {
            get => _companyImageAbsoulteLayoutBounds;
            set
            {
                if (_companyImageAbsoulteLayoutBounds == value)
                    return;

                _companyImageAbsoulteLayoutBounds = value;
                RaisePropertyChanged(nameof(CompanyImageAbsoulteLayoutBounds));
            }
        }

        /// <summary>
        /// One of the two flags that IsCalculatorVisible is derived from.
        /// </summary>
        private bool _isTabVisible;
        public bool IsTabVisible
        {
            get
            {
                return _isTabVisible;
            }
            set
            {
                if (_isTabVisible == value)
                {
                    return;
                }
                _isTabVisible = value;
                // IsCalculatorVisible has no setter and no field of its own. It is raised here so
                // that views bound to it re-read it whenever this input changes; without this line
                // the calculator area would keep its old visibility.
                RaisePropertyChanged(nameof(IsCalculatorVisible));
                RaisePropertyChanged(nameof(IsTabVisible));
            }
        }

        /// <summary>
        /// The second input of IsCalculatorVisible.
        /// </summary>
        private bool _isQuotesVisible;
        public bool IsQuotesVisible
        {
            get
            {
                return _isQuotesVisible;
            }
            set
            {
                if (_isQuotesVisible == value)
                {
                    return;
                }
                _isQuotesVisible = value;
                // As with IsTabVisible, the derived calculator flag is re-announced because its
                // value may have changed with this one.
                RaisePropertyChanged(nameof(IsCalculatorVisible));
                RaisePropertyChanged(nameof(IsQuotesVisible));

            }
        }

        /// <summary>
        /// Count of the items in the collection list, held apart from the collection so the view
        /// can bind to a plain number.
        /// </summary>
        private int _collectionListCount;

        public int CollectionListCount
        {
            get => _collectionListCount;
            set
            {
                if (_collectionListCount == value)
                    return;

                _collectionListCount = value;
                RaisePropertyChanged(nameof(CollectionListCount));
            }
        }

        /// <summary>
        /// Pull-to-refresh state; the equality check avoids a notification when the refresh flag is
        /// set to the value it already has.
        /// </summary>
        private bool _isRefreshing;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                    return;

                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// Threshold value exposed to the view; a notification is raised only when the number
        /// actually changes.
        /// </summary>
        private int _itemThreshold;

        public int ItemThreshold
        {
            get => _itemThreshold;
            set
            {
                if (_itemThreshold == value)
                    return;

                _itemThreshold = value;
                RaisePropertyChanged(nameof(ItemThreshold));
            }
        }
        #endregion

        /// <summary>
        /// Header items for the scrollable header strip.
        /// </summary>
        private ObservableCollection<ScrollableHeaderItemModel> _headers;

        public ObservableCollection<ScrollableHeaderItemModel> Headers
        {
            get => _headers;
            set
            {
                if (Equals(_headers, value))
                    return;

                _headers = value;
                RaisePropertyChanged(nameof(Headers));
            }
        }

        /// <summary>
        /// Output fields of the calculator. List&lt;T&gt; uses reference equality, so only a new
        /// list instance triggers a notification; Add or Remove on the current list does not.
        /// </summary>
        private List<OutputFields> _allCalculatorOutputData;

        public List<OutputFields> AllCalculatorOutputData
        {
            get => _allCalculatorOutputData;
            set
            {
                if (Equals(_allCalculatorOutputData, value))
                    return;

                _allCalculatorOutputData = value;
                RaisePropertyChanged(nameof(AllCalculatorOutputData));
            }
        }

        /// <summary>
        /// Token string kept on the view model and compared ordinally before it is replaced.
        /// </summary>
        private string _token;

        public string Token
        {
            get => _token;
            set
            {
                if (string.Equals(_token, value, StringComparison.Ordinal))
                    return;

                _token = value;
                RaisePropertyChanged(nameof(Token));
            }
        }

        /// <summary>
        /// Estimated sales price held as text, so it is compared as a string and not as a number:
        /// "10.0" and "10" count as different values.
        /// </summary>
        private string _estSalesPrice;

        public string EstSalesPrice
        {
            get => _estSalesPrice;
            set
            {
                if (string.Equals(_estSalesPrice, value, StringComparison.Ordinal))
                    return;

                _estSalesPrice = value;
                RaisePropertyChanged(nameof(EstSalesPrice));
            }
        }

        /// <summary>
        /// Header entries for the compare view, replaced only by a different collection instance.
        /// </summary>
        private ObservableCollection<CompareModel> _listOfCompareHeader;

        public ObservableCollection<CompareModel> ListOfCompareHeader
        {
            get => _listOfCompareHeader;
            set
            {
                if (Equals(_listOfCompareHeader, value))
                    return;

                _listOfCompareHeader = value;
                RaisePropertyChanged(nameof(ListOfCompareHeader));
            }
        }


        /// <summary>
        /// Command the view invokes to load more items into the collection list; set from outside
        /// through this property.
        /// </summary>
        private ICommand _loadMoreCollectionData;

        public ICommand LoadMoreCollectionData
        {
            get => _loadMoreCollectionData;
            set
            {
                if (Equals(_loadMoreCollectionData, value))
                    return;

                _loadMoreCollectionData = value;
                RaisePropertyChanged(nameof(LoadMoreCollectionData));
            }
        }

        /// <summary>
        /// Command the view invokes to load more quote items.
        /// </summary>
        private ICommand _loadQuotesCollectionData;

        public ICommand LoadQuotesCollectionData
        {
            get => _loadQuotesCollectionData;
            set
            {
                if (Equals(_loadQuotesCollectionData, value))
                    return;

                _loadQuotesCollectionData = value;
                RaisePropertyChanged(nameof(LoadQuotesCollectionData));
            }
        }



        /// <summary>
        /// Flag exposed to the view about whether the file list is the one in use.
        /// </summary>
        private bool _isFileList;
        public bool IsFileList
        {
            get => _isFileList;
            set
            {
                if (_isFileList == value)
                    return;

                _isFileList = value;
                RaisePropertyChanged(nameof(IsFileList));
            }
        }

        /// <summary>
        /// Flag for whether any quotes are present, used by the view to pick what to show.
        /// </summary>
        private bool _isQuotesPresent;

        public bool IsQuotesPresent
        {
            get => _isQuotesPresent;
            set
            {
                if (_isQuotesPresent == value)
                    return;

                _isQuotesPresent = value;
                RaisePropertyChanged(nameof(IsQuotesPresent));
            }
        }

        /// <summary>
        /// Visibility of the dashboard view as a whole.
        /// </summary>
        private bool _dashBoardViewIsVisible;
        public bool DashBoardViewIsVisible
        {
            get => _dashBoardViewIsVisible;
            set
            {
                if (_dashBoardViewIsVisible == value)
                    return;

                _dashBoardViewIsVisible = value;
                RaisePropertyChanged(nameof(DashBoardViewIsVisible));
            }
        }

        bool _botIconVisible;

        public bool Is_BotIconVisable
        {
            get { return _botIconVisible; }
            set
            {
                _botIconVisible = value;
            }
        }


        /// <summary>
        /// Read-only and derived: true when either input flag is true. For example, IsTabVisible
        /// false and IsQuotesVisible true gives true; only both false gives false.
        /// </summary>
        public bool IsCalculatorVisible
        {
            get { return (IsTabVisible || IsQuotesVisible); }
        }


        /// <summary>
        /// Header items for the file details view, separate from Headers so each strip can change
        /// alone.
        /// </summary>
        private ObservableCollection<ScrollableHeaderItemModel> _fileDetailsHeader;
        public ObservableCollection<ScrollableHeaderItemModel> FileDetailsHeader
        {
            get => _fileDetailsHeader;
            set
            {
                if (Equals(_fileDetailsHeader, value))
                    return;

                _fileDetailsHeader = value;
                RaisePropertyChanged(nameof(FileDetailsHeader));
            }
        }

        /// <summary>
        /// Selection flag for the "shared with me" choice; it is independent of IsLeftTab and
        /// IsRightTab and is not cleared when they change.
        /// </summary>
        private bool _isSharedWithMeSelected;

        public bool IsSharedWithMeSelected
        {
            get => _isSharedWithMeSelected;
            set
            {
                if (_isSharedWithMeSelected == value)
                    return;

                _isSharedWithMeSelected = value;
                RaisePropertyChanged(nameof(IsSharedWithMeSelected));
            }
        }

        /// <summary>
        /// Left-tab selection flag; nothing in this setter clears IsRightTab, so keeping the two in
        /// step falls to whoever sets them.
        /// </summary>
        private bool _isLeftTab;

        public bool IsLeftTab
        {
            get => _isLeftTab;
            set
            {
                if (_isLeftTab == value)
                    return;

                _isLeftTab = value;
                RaisePropertyChanged(nameof(IsLeftTab));
            }
        }

        private bool _isRightTab;

        public bool IsRightTab
        {
            get => _isRightTab;
            set
            {
                if (_isRightTab == value)
                    return;

                _isRightTab = value;
                RaisePropertyChanged(nameof(IsRightTab));
            }
        }

        /// <summary>
        /// Current list type as text, compared ordinally, so a difference in case alone counts as a
        /// change.
        /// </summary>
        private string _listType;

        public string ListType
        {
            get => _listType;
            set
            {
                if (string.Equals(_listType, value, StringComparison.Ordinal))
                    return;

                _listType = value;
                RaisePropertyChanged(nameof(ListType));
            }
        }

        /// <summary>
        /// Commands of the timer command type are held in notifying properties like the data, so a
        /// command assigned after the view binds is still picked up.
        /// </summary>
        private CustomDelegateTimerCommand _sampleQuoteOutPagePageClickedCommand;

        public CustomDelegateTimerCommand SampleQuoteOutPagePageClickedCommand
        {
            get => _sampleQuoteOutPagePageClickedCommand;
            set
            {
                if (Equals(_sampleQuoteOutPagePageClickedCommand, value))
                    return;

                _sampleQuoteOutPagePageClickedCommand = value;
                RaisePropertyChanged(nameof(SampleQuoteOutPagePageClickedCommand));
            }
        }

        private CustomDelegateTimerCommand _leftButtonClickCommand;

        public CustomDelegateTimerCommand LeftButtonClickCommand
        {
            get => _leftButtonClickCommand;
            set
            {
                if (Equals(_leftButtonClickCommand, value))
                    return;

                _leftButtonClickCommand = value;
                RaisePropertyChanged(nameof(LeftButtonClickCommand));
            }
        }

        private CustomDelegateTimerCommand _rightButtonClickCommand;

        public CustomDelegateTimerCommand RightButtonClickCommand
        {
            get => _rightButtonClickCommand;
            set
            {
                if (Equals(_rightButtonClickCommand, value))
                    return;

                _rightButtonClickCommand = value;
                RaisePropertyChanged(nameof(RightButtonClickCommand));
            }
        }

        private CustomDelegateTimerCommand _viewCalculatorCommand;

        public CustomDelegateTimerCommand ViewCalculatorCommand
        {
            get => _viewCalculatorCommand;
            set
            {
                if (Equals(_viewCalculatorCommand, value))
                    return;

                _viewCalculatorCommand = value;
                RaisePropertyChanged(nameof(ViewCalculatorCommand));
            }
        }

        private CustomDelegateTimerCommand _startOrderCommand;

        public CustomDelegateTimerCommand StartOrderCommand
        {
            get => _startOrderCommand;
            set
            {
                if (Equals(_startOrderCommand, value))
                    return;

                _startOrderCommand = value;
                RaisePropertyChanged(nameof(StartOrderCommand));
            }
        }

        /// <summary>
        /// This command takes the tapped Quotes item as its parameter.
        /// </summary>
        private CustomDelegateTimerCommand<Quotes> _moreOptionTappedCommand;

        public CustomDelegateTimerCommand<Quotes> MoreOptionTappedCommand
        {
            get => _moreOptionTappedCommand;
            set
            {
                if (Equals(_moreOptionTappedCommand, value))
                    return;

                _moreOptionTappedCommand = value;
                RaisePropertyChanged(nameof(MoreOptionTappedCommand));
            }
        }

        private CustomDelegateTimerCommand _sampleMoreOptionTappedCommand;

        public CustomDelegateTimerCommand SampleMoreOptionTappedCommand
        {
            get => _sampleMoreOptionTappedCommand;
            set
            {
                if (Equals(_sampleMoreOptionTappedCommand, value))
                    return;

                _sampleMoreOptionTappedCommand = value;
                RaisePropertyChanged(nameof(SampleMoreOptionTappedCommand));
            }
        }


        /// <summary>
        /// This one is a plain MAUI Command&lt;string&gt;, so its parameter arrives as a string and
        /// not as a typed card.
        /// </summary>
        private Command<string> _savedQuoteCardTappedCommand;


        public Command<string> SavedQuoteCardTappedCommand
        {
            get => _savedQuoteCardTappedCommand;
            set
            {
                if (Equals(_savedQuoteCardTappedCommand, value))
                    return;

                _savedQuoteCardTappedCommand = value;
                RaisePropertyChanged(nameof(SavedQuoteCardTappedCommand));
            }
        }

        /// <summary>
        /// Takes the tapped FileCardListResponse as its parameter.
        /// </summary>
        private CustomDelegateTimerCommand<FileCardListResponse> _fetchFileDetailCommand;

        public CustomDelegateTimerCommand<FileCardListResponse> FetchFileDetailCommand
        {
            get => _fetchFileDetailCommand;
            set
            {
                if (Equals(_fetchFileDetailCommand, value))
                    return;

                _fetchFileDetailCommand = value;
                RaisePropertyChanged(nameof(FetchFileDetailCommand));
            }
        }

        /// <summary>
        /// The Teams verify command takes a string parameter; the resend, ask-tomorrow, decline and
        /// cancel commands below take none.
        /// </summary>
        private CustomDelegateTimerCommand<string> _teamsVerifyCodeTappedCommand;

        public CustomDelegateTimerCommand<string> TeamsVerifyCodeTappedCommand
        {
            get => _teamsVerifyCodeTappedCommand;
            set
            {
                if (Equals(_teamsVerifyCodeTappedCommand, value))
                    return;

                _teamsVerifyCodeTappedCommand = value;
                RaisePropertyChanged(nameof(TeamsVerifyCodeTappedCommand));
            }
        }

        private CustomDelegateTimerCommand _teamsResendCodeTappedCommand;

        public CustomDelegateTimerCommand TeamsResendCodeTappedCommand
        {
            get => _teamsResendCodeTappedCommand;
            set
            {
                if (Equals(_teamsResendCodeTappedCommand, value))
                    return;

                _teamsResendCodeTappedCommand = value;
                RaisePropertyChanged(nameof(TeamsResendCodeTappedCommand));
            }
        }

        private CustomDelegateTimerCommand _teamsAskTomorrowTappedCommand;

        public CustomDelegateTimerCommand TeamsAskTomorrowTappedCommand
        {
            get => _teamsAskTomorrowTappedCommand;
            set
            {
                if (Equals(_teamsAskTomorrowTappedCommand, value))
                    return;

                _teamsAskTomorrowTappedCommand = value;
                RaisePropertyChanged(nameof(TeamsAskTomorrowTappedCommand));
            }
        }

        private CustomDelegateTimerCommand _teamsDeclineInviteTappedCommand;

        public CustomDelegateTimerCommand TeamsDeclineInviteTappedCommand
        {
            get => _teamsDeclineInviteTappedCommand;
            set
            {
                if (Equals(_teamsDeclineInviteTappedCommand, value))
                    return;

                _teamsDeclineInviteTappedCommand = value;
                RaisePropertyChanged(nameof(TeamsDeclineInviteTappedCommand));
            }
        }

        private CustomDelegateTimerCommand _teamsCancelButtonTappedCommand;

        public CustomDelegateTimerCommand TeamsCancelButtonTappedCommand
        {
            get => _teamsCancelButtonTappedCommand;
            set
            {
                if (Equals(_teamsCancelButtonTappedCommand, value))
                    return;

                _teamsCancelButtonTappedCommand = value;
                RaisePropertyChanged(nameof(TeamsCancelButtonTappedCommand));
            }
        }



        /// <summary>
        /// Plain fields with no change notification: state held for the view model's own logic and
        /// not bound directly.
        /// </summary>
        private bool GetQuotesCalled = false;
        private string _selectedFileId;
        private bool _isFileDetailsLoading;
        private bool _isSharedInfoLoaded;
        private List<FilesSharedInfo> _filesSharedInfoList;

        /// <summary>
        /// Async method with an empty body; awaiting it completes at once.
        /// </summary>
        public async Task LoadToolBarData()
        {
        }

        /// <summary>
        /// Auto-property with no change notification, so a command assigned after the view binds is
        /// not announced to it.
        /// </summary>
        public ICommand FetchCollectionData { get; set; }

        private CustomDelegateTimerCommand _refreshCollectionCommand;

        public CustomDelegateTimerCommand RefreshCollectionCommand
        {

            get => _refreshCollectionCommand;
            set
            {
                if (Equals(_refreshCollectionCommand, value))
                    return;

                _refreshCollectionCommand = value;
                RaisePropertyChanged(nameof(RefreshCollectionCommand));
            }
        }

        private CustomDelegateTimerCommand _filterTappedCommand;

        public CustomDelegateTimerCommand FilterTappedCommand
        {

            get => _filterTappedCommand;
            set
            {
                if (Equals(_filterTappedCommand, value))
                    return;

                _filterTappedCommand = value;
                RaisePropertyChanged(nameof(FilterTappedCommand));
            }
        }

        private CustomDelegateTimerCommand _dashBoardMoreTappedCommand;

        public CustomDelegateTimerCommand DashBoardMoreTappedCommand
        {
            get => _dashBoardMoreTappedCommand;
            set
            {
                if (Equals(_dashBoardMoreTappedCommand, value))
                {
                    return;
                }
                _dashBoardMoreTappedCommand = value;
                RaisePropertyChanged(nameof(DashBoardMoreTappedCommand));
            }
        }

        /// <summary>
        /// Teams invite state: whether the invite was shown, whether its popup is open, whether
        /// resend is enabled, and the entered code.
        /// </summary>
        private bool _isTeamsInviteShown;
        private bool _isTeamsPopupOpen;

        private bool _isResendEnabled;
        private string _teamsInviteCode;

        private CustomDelegateTimerCommand _floatButtonTappedCommand;
        public CustomDelegateTimerCommand FloatButtonTappedCommand
        {
            get => _floatButtonTappedCommand;
            set
            {
                if (Equals(_floatButtonTappedCommand, value))
                {
                    return;
                }
                _floatButtonTappedCommand = value;
                RaisePropertyChanged(nameof(FloatButtonTappedCommand));
            }
        }

        /// <summary>
        /// Text of the chosen date filter as shown to the user.
        /// </summary>
        private string _selectedDatesValue;

        public string SelectedDatesValue
        {
            get => _selectedDatesValue;
            set
            {
                if (string.Equals(_selectedDatesValue, value, StringComparison.Ordinal))
                    return;

                _selectedDatesValue = value;
                RaisePropertyChanged(nameof(SelectedDatesValue));
            }
        }

        /// <summary>
        /// Text of the chosen file filter as shown to the user.
        /// </summary>
        private string _selectedFilesValue;

        public string SelectedFilesValue
        {
            get => _selectedFilesValue;
            set
            {
                if (string.Equals(_selectedFilesValue, value, StringComparison.Ordinal))
                    return;

                _selectedFilesValue = value;
                RaisePropertyChanged(nameof(SelectedFilesValue));
            }
        }

        /// <summary>
        /// Option lists behind the date and file filters; they are fields only and raise no
        /// notifications.
        /// </summary>
        private ObservableCollection<FilterModel> _dateFilterList;

        private ObservableCollection<FilterModel> _fileFilterList;

        /// <summary>
        /// Pending Teams invites. As a List&lt;T&gt; it notifies only when a new list instance is
        /// assigned.
        /// </summary>
        private List<TeamsPendingInvite> _teamsPendingInviteList;

        public List<TeamsPendingInvite> TeamsPendingInviteList
        {
            get => _teamsPendingInviteList;
            set
            {
                if (Equals(_teamsPendingInviteList, value))
                    return;

                _teamsPendingInviteList = value;
                RaisePropertyChanged(nameof(TeamsPendingInviteList));
            }
        }

        /// <summary>
        /// The invite that is currently selected, kept alongside the three invite commands below.
        /// </summary>
        private TeamsPendingInvite _selectedPendingInvite;



        private CustomDelegateTimerCommand<string> _firstInviteCommand;


        private CustomDelegateTimerCommand<string> _secondInviteCommand;

        private CustomDelegateTimerCommand<string> _thirdInviteCommand;
        /// <summary>
        /// Filter keys and the applied flag stored next to the display strings above.
        /// </summary>
        private string _selectedDateFilterKey;
        private string _selectedFileFilterKey;
        private bool _isFilterApplied;

        /// <summary>
        /// Paging state for the collection list: the current page, whether a load is running,
        /// whether more items remain, and the search text.
        /// </summary>
        private int _pageNumber;
        private bool _isLoadingMore;

        private bool _hasMoreItems;

        private string _searchText;




        private CustomDelegateTimerCommand<FileCardListResponse> _fileMoreOptionTappedCommand;


        /// <summary>
        /// Load and busy flags for the file and quote lists, all starting false.
        /// </summary>
        private bool _isFileListLoaded = false;

        private bool _isQuotesListLoaded = false;


        private ICommand _scrolledCommand;

        private bool _isCollectionLoading = false;

        private bool _isQuotesLoading = false;

        private bool _isFilterPopupOpen = false;

        /// <summary>
        /// Page counter for quotes, kept apart from _pageNumber so each list pages on its own.
        /// </summary>
        private int _quotesPageNumber;

        /// <summary>
        /// Position in the collection list, starting at 0; an auto-property with no change
        /// notification.
        /// </summary>
        public int CollectionListPosition { get; set; } = 0;

        /// <summary>
        /// Screen and header sizes kept as plain doubles for layout work.
        /// </summary>
        private double _screenWidth;

        private double _screenHeight;

        private double _headerHeight;

        #region Members the other parts use

        /// <summary>
        /// Backing field for the whole-view loading flag.
        /// </summary>
        private bool _isViewLoading;

        public bool IsViewLoading
        {
            get => _isViewLoading;
            set
            {
                if (_isViewLoading == value)
                    return;

                _isViewLoading = value;
                RaisePropertyChanged(nameof(IsViewLoading));
            }
        }

        /// <summary>
        /// Opens the Files tab. A signed-in user gets the pending invites and files, then the file that a push
        /// notification named; otherwise the phone is verified again, the token is refreshed with biometrics, or the
        /// user goes to the login confirmation page.
        /// </summary>
        public async Task FilesTabTapped()
        {
            // The auth state is read once and this value drives every branch below, so a change
            // during the awaits does not switch branches.
            var authState = AuthManager.GetAuthState();
            if (authState == AuthState.Authenticated)
            {
                // The visited bit and the current local time are saved before any network call, so
                // they are stored even if loading the invites later fails.
                AppStorageHelper.SaveFilesTabVisitedBit(_services, true);
                AppStorageHelper.FileTabVisitedDate(_services, DateTime.Now);
                // Any CompanyFeature value other than Hide loads the pending invites under the
                // spinner; Hide skips the invites and shows only quotes.
                if (_services.AppCache.State.CompanyFeature != CompanyFeature.Hide)
                {
                    AppSpinner.ShowLoading(false);
                    await GetTeamsPendingInvite();
                    AppSpinner.HideLoading();
                }
                else
                {
                    ShowQuotesOnly();
                }
                // Both App.Type and App.OrderRefNum must be non-empty. An empty Type with a set
                // OrderRefNum skips the navigation.
                if (!string.IsNullOrEmpty(App.Type) && !string.IsNullOrEmpty(App.OrderRefNum))
                {
                    await NavigateToProgress(App.OrderRefNum, App.RequestorType);
                }
                // Returning here keeps a signed-in user out of the login fallbacks that follow.
                return;
            }

            // Both values are set before the branches so each fallback path (OTP, biometric, login
            // confirmation) sees the same return target and login flag.
            LastVisitedPage = "DashBoardPage";
            IsNavigateToLogin = true;
            // OTP-required wins over every other fallback and is checked first.
            if (authState == AuthState.OtpRequired)
            {
                await NavigateToOtpPage(LastVisitedPage, false);
                return;
            }

            var state = _services.AppCache.State;
            // All five conditions must hold: no email change, no phone change, a non-empty refresh
            // token, biometrics allowed and BiometricSkipped true. A null AuthInfo gives a null
            // token and fails the check. For example, a changed phone number sends the user to
            // login confirmation even with a valid refresh token.
            if (!state.IsEmailChanged && !state.IsPhoneChanged && !string.IsNullOrEmpty(state.AuthInfo?.RefreshToken)
                && BiometricHelper.GetBiometricStatus() == BiometricStatus.Allowed && state.BiometricSkipped)
            {
                await RefreshTokenUsingBiometric();
                return;
            }

            // The navigation is marshalled to the main thread, since this method may be resumed on
            // another thread after the awaits above.
            await ThreadingHelpers.InvokeOnMainThreadAsync(NavigateToLoginConfirmationPage);
        }

        /// <summary>
        /// Shows on the Files tab the user's unread total over all file cards.
        /// </summary>
        private async Task GetFileTabCount()
        {
            // An unauthenticated user, or one with no cached UserInfo, gets the badge hidden and
            // no service call is made.
            if (AuthManager.GetAuthState() != AuthState.Authenticated || _services.AppCache.State.UserInfo == null)
            {
                TotalBadgeNotificationCountVisible = false;
                return;
            }

            // The request carries the device density and type from App along with the cached user.
            var response = await _services.FileService.GetTotalBadgeCountByUser(App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);
            // When the response has no first item, nothing below runs and the earlier counts and
            // visibility stay as they were.
            if (response.Data.Item1 != null)
            {
                // The one total fans out to the view model, the app-wide App.BadgeCount and
                // UpdateBadgeCount. For example, 3 shows the badge with 3 everywhere, and 0 hides
                // it and stores 0.
                UpdatedTotalBadgeCount = response.Data.Item1.TotalBadgeCount;
                TotalBadgeCount = UpdatedTotalBadgeCount;
                TotalBadgeNotificationCountVisible = TotalBadgeCount > 0;
                App.BadgeCount = TotalBadgeCount;
                UpdateBadgeCount(TotalBadgeCount);
            }
        }

        /// <summary>
        /// Does its work synchronously and returns an already completed task, so it fits where a
        /// Task-returning callback is expected.
        /// </summary>
        private Task NavigateToSpecificTab()
        {
            SwitchToFilesTab();
            return Task.CompletedTask;
        }

        private Task NavigateToLoginConfirmationPage()
        {
            // The redirect is tracked before navigating, so it is logged even if the navigation
            // fails.
            TrackEventDetails("files_tab", "Redirected to Login Confirmation Page");
            // UserInfo is read without a null check, so this method needs a cached user; a null
            // user throws when Email is read.
            var user = _services.AppCache.State.UserInfo;
            // FingerPrintColor takes the app's backgroundColorString resource only when email and
            // phone are both validated and BiometricSkipped is true; any other case gets the fixed
            // color string. IsBiometricSwitchVisible and BiometricToggled both come from
            // BiometricEnabled.
            var navigationParameter = new Dictionary<string, object>
            {
                { "LoginConfirmationEmail", user.Email },
                { "LoginConfirmationPhone", user.Phone },
                { "BiometricToggled", user.BiometricEnabled },
                { "FingerPrintColor", (user.EmailValidated && user.PhoneValidated && _services.AppCache.State.BiometricSkipped) ? Application.Current.Resources["backgroundColorString"].ToString() : "#808080" },
                { "IsBiometricSwitchVisible", user.BiometricEnabled }
            };
            return AppNavigationService.NavigateToAsync("LoginConfirmationPage", navigationParameter, true);
        }

        /// <summary>
        /// The floating action button shows when the company's profile turns it on and it has actions.
        /// </summary>
        private void FloatingButtonVisibility(CompanyProfileDetail companyProfileDetail)
        {
            // Both parts are required. A null list makes the lifted comparison null > 0, which is
            // false, so a profile with the flag on and no list still hides the button.
            IsFloatingButtonVisible = companyProfileDetail.ShowFloatingActionButton
                && CompanyDetails.FloatingActionButtonList?.Count > 0;
        }

        /// <summary>
        /// A company without floating actions gets the one that opens the feedback page.
        /// </summary>
        private void LoadDefaultFloatingButtonList()
        {
            // A list with at least one item is left untouched; only a null or empty list is
            // replaced by the default.
            if (CompanyDetails.FloatingActionButtonList?.Count > 0)
                return;
            // The default list holds a single action with id 1 that opens SendUsFeedbackPage as a
            // page view.
            CompanyDetails.FloatingActionButtonList = new List<FloatingActionButton>
            {
                new FloatingActionButton { FloatingActionId = 1, LabelName = "Send us your feedback", LabelIcon = "\uf086", ViewType = "PageView", PageName = "SendUsFeedbackPage" }
            };
            // Visibility is set true here without looking at ShowFloatingActionButton, so a later
            // FloatingButtonVisibility call with the profile flag off hides it again.
            IsFloatingButtonVisible = true;
        }

        /// <summary>
        /// Reports the file card that a push notification opened.
        /// </summary>
        private Task GetFileDetailsScreenEvent()
        {
            // Only a non-empty OrderRefNum is reported; the user id is read with a null check, so
            // a missing UserInfo sends null instead of throwing.
            if (!string.IsNullOrEmpty(App.OrderRefNum))
                TrackEventDetails("file_details_screen", App.OrderRefNum, "user_id", _services.AppCache.State.UserInfo?.UserId);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns an already completed task without doing any work.
        /// </summary>
        private Task GetSampleQuoteExpirationDays()
        {
            return Task.CompletedTask;
        }

        #endregion
    }
}
