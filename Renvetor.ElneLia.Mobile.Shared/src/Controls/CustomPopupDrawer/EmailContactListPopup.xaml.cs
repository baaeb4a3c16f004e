using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Mobile.Core.Pages;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

/// <summary>
/// The phone's contacts to pick from, with a search. "Single" lets one contact be picked, any other criterion several;
/// contacts whose email is already in the entered text start picked. ADD hands back the whole list with the picks marked.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EmailContactListPopup : PopupPage
{
    public static readonly BindableProperty InputSelectionStringResultProperty =
        BindableProperty.Create(nameof(InputSelectionStringResult), typeof(object), typeof(EmailContactListPopup));

    private readonly bool _isSingleSelection;
    private List<EmailContactModel> _filteredEmailList;
    private string _searchText;
    private bool _shouldAddBtnEnable;
    private Color _btnEnableBgColor;

    public EmailContactListPopup(object emailList, string headerText, string emailIdValue, string selectionCriteria)
    {
        InitializeComponent();
        BackgroundColor = Color.FromArgb("#80000000");
        EmailListData = emailList as List<EmailContactModel> ?? new List<EmailContactModel>();
        _isSingleSelection = selectionCriteria == "Single";
        if (!string.IsNullOrEmpty(emailIdValue))
        {
            var entered = emailIdValue.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            EmailListData.Where(x => !string.IsNullOrEmpty(x.EmailId) && entered.Contains(x.EmailId)).ToList().ForEach(x => x.IsSelected = true);
        }
        LblHeader.Text = headerText;
        ContactSelectedCommand = new CustomDelegateTimerCommand<object>(RowSelectAction, item => true);
        AddOptionalItemCommand = new CustomDelegateTimerCommand(AddAction, () => true);
        FilteredEmailList = EmailListData;
        ShouldAddBtnEnable = EmailListData.Exists(x => x.IsSelected);
        BindingContext = this;
    }

    public List<EmailContactModel> EmailListData { get; }

    public CustomDelegateTimerCommand<object> ContactSelectedCommand { get; }

    public CustomDelegateTimerCommand AddOptionalItemCommand { get; }

    public List<EmailContactModel> FilteredEmailList
    {
        get => _filteredEmailList;
        set
        {
            _filteredEmailList = value;
            OnPropertyChanged(nameof(FilteredEmailList));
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

    public bool ShouldAddBtnEnable
    {
        get => _shouldAddBtnEnable;
        set
        {
            _shouldAddBtnEnable = value;
            BtnEnableBgColor = value ? Color.FromArgb("#005595") : Colors.LightGray;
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

    public object InputSelectionStringResult
    {
        get => GetValue(InputSelectionStringResultProperty);
        set => SetValue(InputSelectionStringResultProperty, value);
    }

    public EventHandler InputSelectionEventHandler { get; set; }

    public EventHandler CancelButtonEventHandler { get; set; }

    private Task RowSelectAction(object selectedItem)
    {
        if (selectedItem is EmailContactModel row)
        {
            var isSelected = !row.IsSelected;
            if (_isSingleSelection)
            {
                EmailListData.ForEach(x => x.IsSelected = false);
            }
            row.IsSelected = isSelected;
        }
        ShouldAddBtnEnable = EmailListData.Exists(x => x.IsSelected);
        return Task.CompletedTask;
    }

    private Task AddAction()
    {
        InputSelectionStringResult = EmailListData;
        InputSelectionEventHandler?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    private void FilterText_TextChanged(object sender, TextChangedEventArgs e)
    {
        var search = e.NewTextValue?.Trim();
        FilteredEmailList = string.IsNullOrEmpty(search)
            ? EmailListData
            : EmailListData.Where(x => x.Name != null && x.Name.StartsWith(search, StringComparison.OrdinalIgnoreCase)).ToList();
    }

    private void CancelButton_Clicked(object sender, TappedEventArgs e)
    {
        CancelButtonEventHandler?.Invoke(this, e);
    }
}
