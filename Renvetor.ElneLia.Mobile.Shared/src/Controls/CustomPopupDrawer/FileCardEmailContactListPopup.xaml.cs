/*
 * Shows a popup where the user picks email contacts from two tabs, a phone list and a file list,
 * filters the active tab by name prefix, and toggles rows on and off. The constructor stores both
 * lists, opens on the file tab, builds the commands and sets whether the add button is enabled.
 * Row taps flip IsSelected and recompute that state, which in turn sets the button colour.
 * GetFilteredList, run on text changes and tab switches, writes the filtered list both to a bound
 * property and straight to collectionView.ItemsSource. The add command stores both full lists in
 * InputSelectionStringResult and raises InputSelectionEventHandler.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Mobile.Core.Pages;
using Renvetor.ElneLia.Mobile.Models.Models;
using Application = Microsoft.Maui.Controls.Application;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

public partial class FileCardEmailContactListPopup : PopupPage
{
    private bool _shouldAddBtnEnable = false;
    private List<EmailContactModel> _emailListData;
    private List<EmailContactModel> _filteredEmailData;
    private List<EmailContactModel> _fileContactListData;
    private List<EmailContactModel> _filteredFileContactListData;
    private string _searchText;
    private bool _isPhoneContactSelected = false;
    /// <summary>
    /// The file tab is active at start, so the constructor's first GetFilteredList fills the view
    /// with file contacts.
    /// </summary>
    private bool _isFileContactSelected = true;
    private bool _noContacts = false;
    private Color _btnEnableBgColor;

    public double ListViewHeight
    {
        get; set;
    }

    public CustomDelegateTimerCommand<object> ContactSelectedCommand { get; }
    public CustomDelegateTimerCommand AddOptionalItemCommand { get; }

    /// <summary>
    /// Either argument may be any object. Anything that is not a List&lt;EmailContactModel&gt;,
    /// including null, becomes an empty list, so later code never sees null lists.
    /// </summary>
    public FileCardEmailContactListPopup(object emailList, object fileContactList = null)
    {
        try
        {
            InitializeComponent();
            this.BackgroundColor = Color.FromArgb("#80000000");
            this.BindingContext = this;

            if ((EmailListData = emailList as List<EmailContactModel>) == null) EmailListData = new List<EmailContactModel>();

            if ((FileContactListData = fileContactList as List<EmailContactModel>) == null) FileContactListData = new List<EmailContactModel>();

            // This is the same list instance, not a copy, until a search assigns a new filtered
            // list.
            FilteredFileContactList = FileContactListData;

            // SearchText is still null here, so the file tab shows its full list.
            GetFilteredList();

            ContactSelectedCommand = new CustomDelegateTimerCommand<object>(RowSelectAction, item => true);
            AddOptionalItemCommand = new CustomDelegateTimerCommand(AddAction, () => true);

            BtnAdd.Command = AddOptionalItemCommand;

            // Items that arrive already selected enable the button at once. For example, one
            // selected file contact among ten unselected ones gives true.
            ShouldAddBtnEnable = EmailListData.Exists(l => l.IsSelected == true)
                || FileContactListData.Exists(l => l.IsSelected == true);
        }
        catch
        {
            // Any failure during setup leaves both filtered lists null.
            FilteredEmailList = null;
            FilteredFileContactList = null;
        }
    }

    /// <summary>
    /// The work is queued to the main thread, and the returned task completes without waiting for
    /// it. An item that is not an EmailContactModel changes nothing except the recomputed button
    /// state.
    /// </summary>
    private Task RowSelectAction(object selectedItem)
    {
        ThreadingHelpers.InvokeOnMainThread(() =>
        {
            if (selectedItem is EmailContactModel)
            {
                var row = selectedItem as EmailContactModel;
                row.IsSelected = !row.IsSelected;
            }

            // Both full lists are checked, not the filtered ones, so a selection hidden by the
            // current search still keeps the button enabled.
            ShouldAddBtnEnable = EmailListData.Exists(l => l.IsSelected == true)
                || FileContactListData.Exists(l => l.IsSelected == true);

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // On iOS a row tap also dismisses the search keyboard.
                filterText.Unfocus();
            }
        });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Setting this picks the button colour before raising its own change. True parses the
    /// "backgroundColorString" resource as a hex string, and false casts the "AppDisabledColor"
    /// resource to Color.
    /// </summary>
    public bool ShouldAddBtnEnable
    {
        get => _shouldAddBtnEnable;
        set
        {
            _shouldAddBtnEnable = value;

            if (_shouldAddBtnEnable == true)
            {
                BtnEnableBgColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
            }
            else
            {
                BtnEnableBgColor = (Color)Application.Current.Resources["AppDisabledColor"];
            }

            OnPropertyChanged(nameof(ShouldAddBtnEnable));
        }
    }

    public Color BtnEnableBgColor
    {
        get => _btnEnableBgColor;
        set
        {
            _btnEnableBgColor = value;
            OnPropertyChanged(nameof(BtnEnableBgColor));
        }
    }

    public List<EmailContactModel> EmailListData
    {
        get => _emailListData;
        set
        {
            _emailListData = value;
            OnPropertyChanged(nameof(EmailListData));
        }
    }

    public List<EmailContactModel> FileContactListData
    {
        get => _fileContactListData;
        set
        {
            _fileContactListData = value;
            OnPropertyChanged(nameof(FileContactListData));
        }
    }

    public List<EmailContactModel> FilteredEmailList
    {
        get => _filteredEmailData;
        set
        {
            _filteredEmailData = value;
            OnPropertyChanged(nameof(FilteredEmailList));
        }
    }

    public List<EmailContactModel> FilteredFileContactList
    {
        get => _filteredFileContactListData;
        set
        {
            _filteredFileContactListData = value;
            OnPropertyChanged(nameof(FilteredFileContactList));
        }
    }

    public bool IsPhoneContactSelected
    {
        get => _isPhoneContactSelected;
        set
        {
            _isPhoneContactSelected = value;
            OnPropertyChanged(nameof(IsPhoneContactSelected));
        }
    }

    public bool IsFileContactSelected
    {
        get => _isFileContactSelected;
        set
        {
            _isFileContactSelected = value;
            OnPropertyChanged(nameof(IsFileContactSelected));
        }
    }

    public string SearchText
    {
        get => _searchText;
        set
        {
            _searchText = value;
            OnPropertyChanged(nameof(SearchText));
        }
    }

    public bool NoContacts
    {
        get => _noContacts;
        set
        {
            _noContacts = value;
            OnPropertyChanged(nameof(NoContacts));
        }
    }

    public bool Subscribe { get; set; } = true;

    /// <summary>
    /// Holds whatever the popup hands back: a single tapped item, the phone list alone, or both
    /// lists joined, depending on which handler set it.
    /// </summary>
    public static readonly BindableProperty InputSelectionStringResultProperty =
        BindableProperty.Create(nameof(InputSelectionStringResult), typeof(object), typeof(FileCardEmailContactListPopup));

    public object InputSelectionStringResult
    {
        get => GetValue(InputSelectionStringResultProperty);
        set => SetValue(InputSelectionStringResultProperty, value);
    }

    /// <summary>
    /// Both handlers are raised with the popup as sender, so subscribers read
    /// InputSelectionStringResult from it.
    /// </summary>
    public EventHandler InputSelectionEventHandler { get; set; }
    public EventHandler CancelButtonEventHandler { get; set; }

    private void CancelButton_Clicked(object sender, EventArgs e)
    {
        CancelButtonEventHandler?.Invoke(this, e);
    }

    /// <summary>
    /// Only stores the selected item; no event is raised here.
    /// </summary>
    private void InputSelectionListViewOnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        InputSelectionStringResult = e.SelectedItem;
    }

    /// <summary>
    /// Stores only the phone list before raising the selection event, unlike AddAction, which joins
    /// both lists.
    /// </summary>
    private void BtnAdd_Clicked(object sender, EventArgs e)
    {
        InputSelectionStringResult = EmailListData;
        InputSelectionEventHandler?.Invoke(this, e);
    }

    private Task AddAction()
    {
        // Every item of both lists is returned, selected or not, phone contacts first. For
        // example, 3 phone and 2 file contacts give 5 items, and their IsSelected flags show which
        // ones were toggled.
        var fileCardList = EmailListData.Concat(FileContactListData).ToList();

        InputSelectionStringResult = fileCardList;
        InputSelectionEventHandler?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    private void FilterText_TextChanged(object sender, TextChangedEventArgs e)
    {
        GetFilteredList();
    }

    /// <summary>
    /// Each active tab's block is queued to the main thread. If both flags were true, both blocks
    /// would run, and NoContacts and ItemsSource would reflect whichever ran last.
    /// </summary>
    public void GetFilteredList()
    {
        try
        {
            if (IsPhoneContactSelected)
            {
                ThreadingHelpers.InvokeOnMainThread(async () =>
                {
                    var model = EmailListData;
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        // The match is a case-insensitive prefix match on Name. For example, "al"
                        // keeps "Alice" and "alan" but not "Sal".
                        model = EmailListData.Where(x => x.Name.ToLower().StartsWith(SearchText.ToLower())).ToList();
                    }

                    FilteredEmailList = model;
                    NoContacts = FilteredEmailList.Count == 0;

                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        // On Android the assignment to ItemsSource waits 10 ms, after the filtered
                        // property and NoContacts have been set.
                        await Task.Delay(10);
                    }

                    // The view's source is set directly as well as through the FilteredEmailList
                    // property.
                    collectionView.ItemsSource = model;
                });
            }

            if (IsFileContactSelected)
            {
                ThreadingHelpers.InvokeOnMainThread(async () =>
                {
                    var model = FileContactListData;
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        model = FileContactListData.Where(x => x.Name.ToLower().StartsWith(SearchText.ToLower())).ToList();
                    }
                    FilteredFileContactList = model;
                    NoContacts = FilteredFileContactList.Count == 0;

                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        await Task.Delay(10);
                    }

                    collectionView.ItemsSource = model;
                });
            }
        }
        catch
        {
            FilteredEmailList = null;
            FilteredFileContactList = null;
        }
    }
    /// <summary>
    /// The tab flags flip first, so the GetFilteredList call inside RefereshData filters the phone
    /// list.
    /// </summary>
    private void PhoneTypeTapped(object sender, EventArgs e)
    {
        IsPhoneContactSelected = true;
        IsFileContactSelected = false;
        RefereshData(FilteredEmailList);
    }

    private void FileTypeTapped(object sender, EventArgs e)
    {
        IsPhoneContactSelected = false;
        IsFileContactSelected = true;
        RefereshData(FilteredFileContactList);
    }

    /// <summary>
    /// Setting the source to null first makes the view reload even when the same list instance is
    /// passed again. Clearing SearchText makes the queued filter show the full list of the active
    /// tab, which replaces the list passed in.
    /// </summary>
    private void RefereshData(List<EmailContactModel> emailContacts)
    {
        collectionView.ItemsSource = null;
        collectionView.ItemsSource = emailContacts;
        SearchText = "";
        GetFilteredList();
    }

    private void FilterText_SearchButtonPressed(object sender, EventArgs e)
    {
        // Pressing search only dismisses the keyboard, because filtering already runs on every
        // text change.
        if (DeviceInfo.Platform == DevicePlatform.iOS) { ((IView)filterText).IsFocused = true; }
        
        filterText.Unfocus();
    }

    private void FilterText_Focused(object sender, FocusEventArgs e)
    {
    }

    private void FilterText_Unfocused(object sender, FocusEventArgs e)
    {
    }
}
