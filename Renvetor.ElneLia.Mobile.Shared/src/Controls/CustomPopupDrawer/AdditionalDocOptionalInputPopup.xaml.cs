/*
 * Shows a list of documents that the user can toggle, keeps the total size of the selected ones
 * within a limit, and hands the list back through events. The constructor wires the commands,
 * takes the list and header text, and listens for a "CloseAdditionalPopup" message, which
 * OnDisappearing stops listening for. SelectAction toggles an item, checks the size limit and
 * recolours the Add button. AddAction publishes the list through InputSelectionStringResult and
 * InputSelectionEventHandler. Cancel, whether from the button or the message, goes through
 * CancelButtonEventHandler.
 */
using CommunityToolkit.Mvvm.Messaging;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Mobile.Core.Pages;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;
using Renvetor.ElneLia.Mobile.Models.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System.ComponentModel;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

public partial class AdditionalDocOptionalInputPopup : PopupPage
{
    public double ListViewHeight { get; set; }
    public CustomDelegateTimerCommand<object> OptionSelectCommand { get; }
    public CustomDelegateTimerCommand AddOptionalItemCommand { get; }


    public static readonly BindableProperty InputSelectionStringResultProperty =
		BindableProperty.Create(nameof(InputSelectionStringResult), typeof(object), typeof(AdditionalDocOptionalInputPopup), string.Empty, BindingMode.OneWay);

    public object InputSelectionStringResult
    {
        get => GetValue(AdditionalDocOptionalInputPopup.InputSelectionStringResultProperty);
        set => SetValue(AdditionalDocOptionalInputPopup.InputSelectionStringResultProperty, value);
    }

    public EventHandler InputSelectionEventHandler { get; set; }
    public EventHandler CancelButtonEventHandler { get; set; }
    #region Property
    private bool _shouldAddBtnEnable = false;
    /// <summary>
    /// Limit on the sum of the selected documents' Size values. The check is a strict greater-than,
    /// so a total of exactly 20 is still accepted.
    /// </summary>
    private readonly double _maxDocSize = 20;
    private List<DocInfo> _documents;
    private Microsoft.Maui.Graphics.Color _btnEnableBgColor;
    private readonly EventArgs e = EventArgs.Empty;
    private string _parentContext;
    public string ParentContext
    {
        get => _parentContext;
        set
        {
            _parentContext = value;
            OnPropertyChanged(nameof(ParentContext));
        }
    }
    public Microsoft.Maui.Graphics.Color BtnEnableBgColor
    {
        get => _btnEnableBgColor;
        set
        {
            _btnEnableBgColor = value;
            OnPropertyChanged(nameof(BtnEnableBgColor));
        }
    }
    #endregion Property
    public AdditionalDocOptionalInputPopup(object selectionDataList, string headerText, object bindingContext)
    {
        // A XamlParseException about a missing StaticResource is swallowed, so named elements may
        // be left null. That is why errorMsg, LblHeader and BtnAdd are null-checked below.
        try
        {
            InitializeComponent();
        }
        catch (Microsoft.Maui.Controls.Xaml.XamlParseException ex) 
        {
            if (!ex.Message.Contains("StaticResource not found for key"))
                throw;
        }
        if (errorMsg != null)
            errorMsg.IsVisible = false;
        BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#80000000");
        BindingContext = this;
        OptionSelectCommand = new CustomDelegateTimerCommand<object>(SelectAction);
        AddOptionalItemCommand = new CustomDelegateTimerCommand(AddAction);
        // selectionDataList must be a List<DocInfo>. Otherwise the cast yields null and the Exists
        // call below throws.
        Documents = selectionDataList as List<DocInfo>;
        if (LblHeader != null)
            LblHeader.Text = headerText;
        // Keeps the last dot-separated segment of the context's text, for example
        // "A.B.ItemViewModel" becomes "ItemViewModel". bindingContext must not be null.
        ParentContext = bindingContext.ToString().Split('.').LastOrDefault();
        if (BtnAdd != null)
            this.BtnAdd.Command = AddOptionalItemCommand;
        ShouldAddBtnEnable = Documents.Exists(l => l.IsSelected);
        // Any sender of this token to Application.Current cancels the popup the same way the
        // Cancel button does.
        WeakReferenceMessenger.Default.Register<Microsoft.Maui.Controls.Application, string>(Microsoft.Maui.Controls.Application.Current, "CloseAdditionalPopup", (p, s) =>
        {
            CancelButtonEventHandler?.Invoke(this, e);
        });
    }

    protected override void OnDisappearing()
    {
        WeakReferenceMessenger.Default.Unregister<Microsoft.Maui.Controls.Application, string>(Microsoft.Maui.Controls.Application.Current, "CloseAdditionalPopup");
        base.OnDisappearing();
    }

    private Task AddAction()
    {
        // Passes the same list instance, with its IsSelected flags, so the receiver reads the
        // chosen documents from it.
        InputSelectionStringResult = Documents;
        InputSelectionEventHandler?.Invoke(sender: this, EventArgs.Empty);
        return Task.CompletedTask;
    }
    public bool ShouldAddBtnEnable
    {
        get => _shouldAddBtnEnable;
        set
        {
            _shouldAddBtnEnable = value;
            if (_shouldAddBtnEnable)
            {
                // The enabled colour is parsed from a string resource, while the disabled one is
                // read as a Color. Both resource keys must exist.
                BtnEnableBgColor = Microsoft.Maui.Graphics.Color.FromArgb(Microsoft.Maui.Controls.Application.Current.Resources["backgroundColorString"].ToString());
            }
            else
            {
                BtnEnableBgColor = (Microsoft.Maui.Graphics.Color)Microsoft.Maui.Controls.Application.Current.Resources["AppDisabledColor"];
            }
            OnPropertyChanged(nameof(ShouldAddBtnEnable));
        }
    }
    public List<DocInfo> Documents
    {
        get => _documents;
        set
        {
            _documents = value;
            OnPropertyChanged(nameof(Documents));
        }
    }
    private Task SelectAction(object selectedItem)
    {
        if (selectedItem is DocInfo)
        {
            var selectedDoc = selectedItem as DocInfo;
            // Toggles first, then totals, and reverts if the limit is exceeded. Example: with 8
            // and 9 already selected, picking a 5 gives 22, which is over 20, so the error shows
            // and that item is deselected again.
            selectedDoc.IsSelected = !selectedDoc.IsSelected;
            double totalSize = Documents
                .Where(doc => doc.IsSelected)
                .Sum(doc => double.Parse(doc.Size));
            if (_maxDocSize < totalSize)
            {
                errorMsg.IsVisible = true;
                selectedDoc.IsSelected = false;
            }
            else
                errorMsg.IsVisible = false;
        }
        // Runs even when the argument is not a DocInfo, so the button state always matches the
        // list.
        ShouldAddBtnEnable = Documents.Exists(l => l.IsSelected);
        return Task.CompletedTask;
    }

    private void CancelButton_Clicked(object sender, EventArgs e)
    {
        CancelButtonEventHandler?.Invoke(this, e);
    }

    private void ScrollVw_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only on iOS, the scroll view is re-measured after any of its properties changes.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
            ScrollVw?.InvalidateMeasure();
    }
}
