using System.Windows.Input;
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

/// <summary>
/// A menu that slides up with one row an option (Item: icon glyph and text). A tap on a row hands that option back.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MultipleInputSectionPopup : PopupPage
{
    public static readonly BindableProperty InputSelectionStringResultProperty =
        BindableProperty.Create(nameof(InputSelectionStringResult), typeof(object), typeof(MultipleInputSectionPopup), string.Empty);

    public MultipleInputSectionPopup(List<object> selectionDataList, string headerText)
    {
        InitializeComponent();
        BackgroundColor = Color.FromArgb("#80000000");
        SelectionDataList = selectionDataList;
        SelectionCommand = new Command(RowSelected);
        LblHeader.Text = headerText;
        LblHeader.IsVisible = !string.IsNullOrEmpty(headerText);
        BindingContext = this;
    }

    public List<object> SelectionDataList { get; }

    public ICommand SelectionCommand { get; }

    public object InputSelectionStringResult
    {
        get => GetValue(InputSelectionStringResultProperty);
        set => SetValue(InputSelectionStringResultProperty, value);
    }

    public EventHandler InputSelectionEventHandler { get; set; }

    public EventHandler CancelButtonEventHandler { get; set; }

    private void RowSelected(object selectedItem)
    {
        InputSelectionStringResult = selectedItem;
        InputSelectionEventHandler?.Invoke(this, EventArgs.Empty);
    }

    private void CancelButton_Clicked(object sender, TappedEventArgs e)
    {
        CancelButtonEventHandler?.Invoke(this, e);
    }
}
