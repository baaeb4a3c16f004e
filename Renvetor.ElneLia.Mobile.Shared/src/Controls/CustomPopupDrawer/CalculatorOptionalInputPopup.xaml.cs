/*
 * A modal popup lets the user toggle optional calculator inputs and then hand the list back to its
 * owner. The constructor binds the page to itself, numbers each CalculatorControl's AutomationId,
 * wires the row and Add commands, and listens for a "CloseCalculatorPopup" message until the page
 * disappears. Tapping a row flips that control's nested visibility and recomputes whether Add is
 * enabled, which in turn picks the Add button color. Add publishes the whole list, while cancel
 * and the close message both raise CancelButtonEventHandler.
 */
using System.ComponentModel;
using Renvetor.ElneLia.Mobile.Models.Models;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Application = Microsoft.Maui.Controls.Application;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CalculatorOptionalInputPopup
{
    /// <summary>
    /// Shared empty arguments, passed when the close message raises the cancel handler.
    /// </summary>
    private readonly EventArgs e = EventArgs.Empty;
    public CalculatorOptionalInputPopup(object selectionDataList, string headerText)
    {
        try
        {
            InitializeComponent();
            // Semi-transparent black, so the page behind stays dimly visible.
            this.BackgroundColor = Color.FromArgb("#80000000");
            // Binding to itself lets the XAML reach the commands, list and button color defined
            // below.
            this.BindingContext = this;
            OptionSelectedCommand = new CustomDelegateTimerCommand<object>(RowSelectAction, item => true);
            // Any argument that is not a List<CalculatorControl> becomes null here, so the list is
            // empty and Add stays disabled.
            SelectionDataList = selectionDataList as List<CalculatorControl>;
            if (SelectionDataList != null && SelectionDataList.Count > 0)
            {
                // AutomationIds follow list order, so three items get "0", "1" and "2".
                var count = 0;
                foreach (var item in SelectionDataList)
                {
                    item.AutomationId = count.ToString();
                    count++;
                }
            }

            AddOptionalItemCommand = new CustomDelegateTimerCommand(AddAction, () => true);
            LblHeader.Text = headerText;


            // Subscribe still holds its initial true here, so each new popup registers once and
            // the flag is then cleared.
            if (Subscribe)
            {
                WeakReferenceMessenger.Default.Register<Application, string>(this, "CloseCalculatorPopup", (sender, arg) =>
                {
                    CancelButtonEventHandler?.Invoke(this, e);
                });
            }

            Subscribe = false;
        }
        catch (Microsoft.Maui.Controls.Xaml.XamlParseException e)
        {
            // Only missing StaticResource errors are tolerated. If InitializeComponent throws one,
            // the rest of the try block is skipped, so the commands, list and header stay unset.
            if (!e.Message.Contains("StaticResource not found for key"))
            {
                throw;
            }
        }

        if (BtnAdd != null)
        {
            BtnAdd.Command = AddOptionalItemCommand;
        }
        // Add starts enabled only if some control is both visible and already showing its nested
        // input. A null list gives false through the == true comparison.
        ShouldAddBtnEnable = SelectionDataList?.Exists(l => l.IsVisible && l.IsNestedControlVisible) == true;
    }
    
    protected override void OnDisappearing()
    {
        // Undoes the constructor's registration, so a closed popup no longer reacts to the close
        // message.
        WeakReferenceMessenger.Default.Unregister<Application, string>(this, "CloseCalculatorPopup");
    }

    private void BtnAdd_Clicked(object sender, EventArgs e)
    {
        InputSelectionStringResult = this.SelectionDataList;
        InputSelectionEventHandler?.Invoke(this, e);
    }

    private Task AddAction()
    {
        // Hands back the whole list with each item's toggled state, not a single selection.
        InputSelectionStringResult = this.SelectionDataList;
        InputSelectionEventHandler?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    bool _shouldAddBtnEnable;
    public bool ShouldAddBtnEnable
    {
        get => _shouldAddBtnEnable;
        set
        {
            _shouldAddBtnEnable = value;
            if (_shouldAddBtnEnable)
            {
                // The enabled color is a string resource parsed as a hex color, while the disabled
                // one is stored as a Color. Both keys must exist in the application resources.
                BtnEnableBgColor = Microsoft.Maui.Graphics.Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
            }
            else
            {
                BtnEnableBgColor = (Color)Application.Current.Resources["AppDisabledColor"];
            }
            OnPropertyChanged(nameof(ShouldAddBtnEnable));
        }
    }

    List<CalculatorControl> _selectionDataList;
    public List<CalculatorControl> SelectionDataList
    {
        get => _selectionDataList;
        set
        {
            _selectionDataList = value;
            OnPropertyChanged(nameof(SelectionDataList));
        }
    }

    public double ListViewHeight { get; set; }

    public CustomDelegateTimerCommand<object> OptionSelectedCommand { get; }

    public CustomDelegateTimerCommand AddOptionalItemCommand { get; }

    /// <summary>
    /// With a visible item whose nested input is hidden, one tap shows it and enables Add, and a
    /// second tap disables Add again. The tap also resets the item's value to its default.
    /// </summary>
    private Task RowSelectAction(object selectedItem)
    {
        if (selectedItem is CalculatorControl)
        {
            var selectedCalculatorcontrol = selectedItem as CalculatorControl;
            selectedCalculatorcontrol.IsNestedControlVisible = !selectedCalculatorcontrol.IsNestedControlVisible;
            selectedCalculatorcontrol.SetDefaultValue = selectedCalculatorcontrol.DefaultValue;
        }
        ShouldAddBtnEnable = SelectionDataList.Exists(l => l.IsVisible && l.IsNestedControlVisible);
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Holds an empty string until Add or a list selection assigns a value.
    /// </summary>
    public static readonly BindableProperty InputSelectionStringResultProperty = BindableProperty.Create(
        nameof(InputSelectionStringResult), typeof(object), typeof(MultipleInputSectionPopup),
        string.Empty,
        propertyChanged: null,
        defaultBindingMode: BindingMode.OneWay);

    private Color _btnEnableBgColor;

    public bool Subscribe { get; set; } = true;

    public object InputSelectionStringResult
    {
        get { return (object)GetValue(InputSelectionStringResultProperty); }
        set { SetValue(InputSelectionStringResultProperty, value); }
    }

    public EventHandler InputSelectionEventHandler { get; set; }

    public EventHandler CancelButtonEventHandler { get; set; }

    public Color BtnEnableBgColor
    {
        get => _btnEnableBgColor;
        set
        {
            _btnEnableBgColor = value;
            OnPropertyChanged(nameof(BtnEnableBgColor));
        }
    }

    private void InputSelectionListViewOnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // Stores only the selected row and, unlike Add, raises no event.
        InputSelectionStringResult = e.SelectedItem;
    }

    
    private void ScrollVw_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // The scroll view is re-measured on every property change it reports, but only on iOS.
        if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
        {
            ScrollVw?.InvalidateMeasure();
        }
    }

    private void CancelButton_Clicked(object sender, TappedEventArgs e)
    {
        // The close message raises the same handler, so owners handle both ways of cancelling in
        // one place.
        CancelButtonEventHandler?.Invoke(this, e);
    }
}
