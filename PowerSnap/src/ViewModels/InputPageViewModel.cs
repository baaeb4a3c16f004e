/*
 * Drives a calculator input screen. Shell query attributes supply the input controls, an optional
 * control set, the selected calculator and company data. Picker, switch and focus commands
 * normalize values, update dependent fields, run configured plugins and recompute whether
 * Calculate is enabled. Property address text fetches address suggestions and, for flagged states,
 * an annual tax figure. Calculate validates the inputs, then either computes locally (calculator
 * codes containing "ADDCALC") or calls the calculator service, and navigates to an output page
 * with a parameter dictionary. Most methods read InputControls, AdditionalInputControls and
 * SelectedCalculator directly, so they expect ApplyQueryAttributes to have filled them first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using MoreLinq;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Application = Microsoft.Maui.Controls.Application;
using PowerSnap.Helpers;
namespace PowerSnap.ViewModels;
/// <summary>
/// Collection change notification is forwarded to AdditionalDisplayControls, so subscribers see
/// rows added to or removed from the optional section actually on screen.
/// </summary>
public class InputPageViewModel : ViewModelBase, INotifyCollectionChanged, IQueryAttributable
{
    #region Property Block
    /// <summary>
    /// Optional rows currently shown on the page. It is rebuilt from AdditionalInputControls
    /// keeping only items with both IsVisible and IsNestedControlVisible set, and rows are removed
    /// from it one at a time as the user deletes them.
    /// </summary>
    private ObservableCollection<CalculatorControl> _additionalDisplayControls;
    private CustomDelegateTimerCommand _goBackCommandNavigation;
    private CustomDelegateCommand<PropertyAddress> _propertyAddressSelectedCommand;
    private CustomDelegateCommand<string> _getPropertyTaxCommand;
    private CustomDelegateCommand _propertyTextChangeCommand;
    private Action<bool> _onScrollToBottom;
    private Action<bool> _onScrollToPropertyAddress;
    private string _quoteName = string.Empty;
    private string _previousPageName;
    private Quotes _editingQuote;
    private bool _updatedOptionalFields;
    /// <summary>
    /// Starts true and is set true again on every page load. It becomes false once a calculation
    /// navigates to output or the user leaves through GoBackAction.
    /// </summary>
    private bool _isDirty = true;
    private string _propertySearchText;
    private string _stateCode = string.Empty;
    private string _estSalesPrice = string.Empty;
    private string _outputFieldTitleinQuoteCard = string.Empty;
    private List<States> _states;
    private ObservableCollection<CalculatorControl> _inputControls;
    private ObservableCollection<CalculatorControl> _additionalInputControls;
    private List<OutputFields> _allCalculatorOutputData;
    private ObservableCollection<ScrollableHeaderItemModel> _headers;
    private string _calcCode;
    private bool _isCalculateEnable;
    private Color _calculateButtonBgColor;
    private bool _isOptionalInfoVisible;
    private bool _isPropertyAddressOptional;

    /// <summary>
    /// Each setter in this block returns early when the new value equals the stored one, so
    /// RaisePropertyChanged fires only on a real change. Reference types use Equals and strings use
    /// ordinal, case-sensitive comparison.
    /// </summary>
    public CustomDelegateTimerCommand GoBackCommandNavigation
    {
        get => _goBackCommandNavigation;
        set
        {
            if (Equals(_goBackCommandNavigation, value))
                return;
            _goBackCommandNavigation = value; RaisePropertyChanged();
        }
    }

    public CustomDelegateCommand<PropertyAddress> PropertyAddressSelectedCommand
    {
        get => _propertyAddressSelectedCommand;
        set
        {
            if (Equals(_propertyAddressSelectedCommand, value))
                return;
            _propertyAddressSelectedCommand = value; RaisePropertyChanged();
        }
    }

    public CustomDelegateCommand<string> GetPropertyTaxCommand
    {
        get => _getPropertyTaxCommand;
        set
        {
            if (Equals(_getPropertyTaxCommand, value))
                return;
            _getPropertyTaxCommand = value; RaisePropertyChanged();
        }
    }

    public CustomDelegateCommand PropertyTextChangeCommand
    {
        get => _propertyTextChangeCommand;
        set
        {
            if (Equals(_propertyTextChangeCommand, value))
                return;
            _propertyTextChangeCommand = value; RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Scroll callbacks are assigned from outside the view model and are always invoked with ?., so
    /// a null callback simply skips the scroll.
    /// </summary>
    public Action<bool> OnScrollToBottom
    {
        get => _onScrollToBottom;
        set
        {
            if (Equals(_onScrollToBottom, value))
                return;
            _onScrollToBottom = value; RaisePropertyChanged();
        }
    }

    public Action<bool> OnScrollToPropertyAddress
    {
        get => _onScrollToPropertyAddress;
        set
        {
            if (Equals(_onScrollToPropertyAddress, value))
                return;
            _onScrollToPropertyAddress = value; RaisePropertyChanged();
        }
    }

    public string QuoteName
    {
        get => _quoteName;
        set
        {
            if (string.Equals(_quoteName, value, StringComparison.Ordinal))
                return;
            _quoteName = value; RaisePropertyChanged();
        }
    }


    public string PreviousPageName
    {
        get => _previousPageName;
        set
        {
            if (string.Equals(_previousPageName, value, StringComparison.Ordinal))
                return;
            _previousPageName = value; RaisePropertyChanged();
        }
    }

    public Quotes EditingQuote
    {
        get => _editingQuote;
        set
        {
            if (Equals(_editingQuote, value))
                return;
            _editingQuote = value; RaisePropertyChanged();
        }
    }

    public bool UpdatedOptionalFields
    {
        get => _updatedOptionalFields;
        set
        {
            if (_updatedOptionalFields == value)
                return;
            _updatedOptionalFields = value; RaisePropertyChanged();
        }
    }

    private bool IsDirty
    {
        get => _isDirty;
        set
        {
            if (_isDirty == value)
                return;
            _isDirty = value; RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Initial suggestion list height. GetPropertyAddress replaces it with 45 per returned address,
    /// or 0 when nothing comes back.
    /// </summary>
    private int _dropdownListViewHeight = 185;

    public int DropdownListViewHeight
    {
        get => _dropdownListViewHeight;
        set
        {
            if (_dropdownListViewHeight == value)
                return;
            _dropdownListViewHeight = value; RaisePropertyChanged();
        }
    }
    public string PropertySearchText
    {
        get => _propertySearchText;
        set
        {
            if (string.Equals(_propertySearchText, value, StringComparison.Ordinal))
                return;
            _propertySearchText = value; RaisePropertyChanged();
        }
    }

    public string StateCode
    {
        get => _stateCode;
        set
        {
            if (string.Equals(_stateCode, value, StringComparison.Ordinal))
                return;
            _stateCode = value; RaisePropertyChanged();
        }
    }

    public string EstSalesPrice
    {
        get => _estSalesPrice;
        set
        {
            if (string.Equals(_estSalesPrice, value, StringComparison.Ordinal))
                return;
            _estSalesPrice = value; RaisePropertyChanged();
        }
    }
    public string OutputFieldTitleinQuoteCard
    {
        get => _outputFieldTitleinQuoteCard;
        set
        {
            if (string.Equals(_outputFieldTitleinQuoteCard, value, StringComparison.Ordinal))
                return;
            _outputFieldTitleinQuoteCard = value; RaisePropertyChanged();
        }
    }

    public List<States> States
    {
        get => _states;
        set
        {
            if (Equals(_states, value))
                return;
            _states = value; RaisePropertyChanged();
        }
    }

    /// <summary>
    /// The event has no backing field. Handlers attach to whichever collection
    /// AdditionalDisplayControls holds at subscription time, and they stay on that instance if the
    /// property is later given a new collection.
    /// </summary>
    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
        add => AdditionalDisplayControls.CollectionChanged += value;
        remove => AdditionalDisplayControls.CollectionChanged -= value;
    }

    public ObservableCollection<CalculatorControl> InputControls
    {
        get => _inputControls;
        set
        {
            if (Equals(_inputControls, value))
                return;
            _inputControls = value; RaisePropertyChanged();
        }
    }

    public ObservableCollection<CalculatorControl> AdditionalInputControls
    {
        get => _additionalInputControls;
        set
        {
            if (Equals(_additionalInputControls, value))
                return;
            // AdditionalControlsToShowInPopup is computed from this collection, so its change is
            // raised too, letting bindings on the popup list refresh.
            _additionalInputControls = value;
            RaisePropertyChanged(nameof(AdditionalControlsToShowInPopup));
            RaisePropertyChanged();
        }
    }

    public List<OutputFields> AllCalculatorOutputData
    {
        get => _allCalculatorOutputData;
        set
        {
            if (Equals(_allCalculatorOutputData, value))
                return;
            _allCalculatorOutputData = value; RaisePropertyChanged();
        }
    }

    public ObservableCollection<ScrollableHeaderItemModel> Headers
    {
        get => _headers;
        set
        {
            if (Equals(_headers, value))
                return;
            _headers = value; RaisePropertyChanged();
        }
    }

    public ObservableCollection<CalculatorControl> AdditionalDisplayControls
    {
        get => _additionalDisplayControls;
        set
        {
            if (Equals(_additionalDisplayControls, value))
                return;
            _additionalDisplayControls = value; RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Recomputed on every read as a new list of the currently visible optional controls. Toggling
    /// IsVisible on an item does not raise a change for this property by itself.
    /// </summary>
    public List<CalculatorControl> AdditionalControlsToShowInPopup => AdditionalInputControls.Where(l => l.IsVisible).ToList();

    public string CalcCode
    {
        get => _calcCode;
        set
        {
            if (string.Equals(_calcCode, value, StringComparison.Ordinal))
                return;
            _calcCode = value; RaisePropertyChanged();
        }
    }

    public bool IsCalculateEnable
    {
        get => _isCalculateEnable;
        set
        {
            if (_isCalculateEnable == value)
                return;
            _isCalculateEnable = value; RaisePropertyChanged();
        }
    }

    public Color CalculateButtonBgColor
    {
        get => _calculateButtonBgColor;
        set
        {
            if (Equals(_calculateButtonBgColor, value))
                return;
            _calculateButtonBgColor = value; RaisePropertyChanged();
        }
    }

    public bool IsOptionalInfoVisible
    {
        get => _isOptionalInfoVisible;
        set
        {
            if (_isOptionalInfoVisible == value)
                return;
            _isOptionalInfoVisible = value; RaisePropertyChanged();
        }
    }

    public bool IsPropertyAddressOptional
    {
        get => _isPropertyAddressOptional;
        set
        {
            if (_isPropertyAddressOptional == value)
                return;
            _isPropertyAddressOptional = value; RaisePropertyChanged();
        }
    }
    #endregion
    #region Command Block
    /// <summary>
    /// Command handlers are wrapped at construction, and every canExecute delegate returns true.
    /// Enablement of Calculate is therefore driven by IsCalculateEnable rather than by CanExecute.
    /// </summary>
    public CustomDelegateTimerCommand<CalculatorControl> PickerCellCommand { get; }
    public CustomDelegateTimerCommand<CalculatorControl> RemoveAdditionalEntryCellCommand { get; }
    public CustomDelegateTimerCommand<CalculatorControl> EditAdditionalEntryCellPlaceholderCommand { get; }
    public CustomDelegateTimerCommand DoCalculateCommand { get; }
    public CustomDelegateTimerCommand<CalculatorControl> SwitchToggledCommand { get; }
    public CustomDelegateTimerCommand AddOptionalCommand { get; }
    public Command<CalculatorControl> EntryCellFieldFocusedCommand { get; }
    public Command<CalculatorControl> EntryCellFieldUnfocusedCommand { get; }
    public Command EntryTextChangedCommand { get; }
    #endregion
    #region Constructor
    public InputPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
    {
        PickerCellCommand = new CustomDelegateTimerCommand<CalculatorControl>(PickerTapped, item => true);
        EditAdditionalEntryCellPlaceholderCommand = new CustomDelegateTimerCommand<CalculatorControl>(EditAdditionalEntryCellPlaceholderAction, item => true);
        RemoveAdditionalEntryCellCommand = new CustomDelegateTimerCommand<CalculatorControl>(AdditionalEntryCellRemoveAction, item => true);
        DoCalculateCommand = new CustomDelegateTimerCommand(DoCalculate, () => true);
        AddOptionalCommand = new CustomDelegateTimerCommand(AddOptionalRows, () => true);
        SwitchToggledCommand = new CustomDelegateTimerCommand<CalculatorControl>(SwitchToggled, item => true);
        // Focus and unfocus use plain MAUI commands with async lambdas, because the handlers
        // reformat the field value in place around editing.
        EntryCellFieldFocusedCommand = new Command<CalculatorControl>(async item =>
        {
            await AddFieldFocused(item);
        }, item => true);

        EntryCellFieldUnfocusedCommand = new Command<CalculatorControl>(async item =>
        {
            await AddFieldUnfocused(item);
        }, item => true);

        // Text changes only re-evaluate the Calculate button state. Value formatting waits until
        // the field loses focus.
        EntryTextChangedCommand = new Command(EnableDisableCalculateButton, () => true);
        GoBackCommandNavigation = new CustomDelegateTimerCommand(GoBackAction, () => true);

        // Each address text change starts a suggestion lookup. GetPropertyAddress itself ignores
        // text shorter than three characters.
        PropertyTextChangeCommand = new CustomDelegateCommand(async () =>
        {
            await GetPropertyAddress();
        }, () => true);
        PropertyAddressSelectedCommand = new CustomDelegateCommand<PropertyAddress>(PropertyAddressSelected, (propertyAddress) => true);
        GetPropertyTaxCommand = new CustomDelegateCommand<string>(async (item) =>
        {
            await GetPropertyTax(item);
        }, item => true);
    }
    #endregion
    #region Methods

    /// <summary>
    /// Called by the page when it appears. It tells listeners on the "PickerPlaceholder" channel to
    /// refresh placeholders for the current input controls.
    /// </summary>
    public void OnPageLoad(string sender)
    {
        IsDirty = true;
        WeakReferenceMessenger.Default.Send<object, string>(InputControls.ToList(), "PickerPlaceholder");
        // The previous page is the second-to-last segment after appending sender to the Shell
        // location split on '/'. For example, location "//DashboardPage" with sender "InputPage"
        // gives ["", "", "DashboardPage", "InputPage"], so PreviousPageName is "dashboardpage".
        var fullPath = Shell.Current.CurrentState.Location?.OriginalString?.Split('/');
        var pageName = fullPath.Append(sender).ToArray();
        PreviousPageName = pageName[pageName.Length - 2].ToLower();
        AppLogger.SetScreenAndClassName($"Input Page Screen", CompanyDetails.CompanyName);
        // Arriving from the dashboard starts a new quote, so the name and any quote being edited
        // are cleared.
        if (PreviousPageName == "dashboardpage")
        {
            QuoteName = string.Empty;
            EditingQuote = null;
        }
        // Recomputed here because the controls may have been replaced through query attributes
        // before the page appeared.
        EnableDisableCalculateButton();
    }

    /// <summary>
    /// async void because it is the body of a command delegate. The base class records the chosen
    /// address first, and the tax lookup then uses its DisplayAddress.
    /// </summary>
    private async void PropertyAddressSelected(PropertyAddress propertyAddress)
    {
        PropertyAddressChosen(propertyAddress);
        if (propertyAddress != null)
            await GetPropertyTax(propertyAddress.DisplayAddress);
    }

    /// <summary>
    /// Resolves StateCode from the State control, then looks for a matching entry in States. Only
    /// states with IsShowAnnualTax trigger the service call. The first returned record's billed tax
    /// is written, formatted with "$", into the AnnualTaxes control's DefaultValue. Any exception
    /// goes to HandleUIError.
    /// </summary>
    private async Task GetPropertyTax(string propertyAddress)
    {
        try
        {
            FetchCityStateCode();
            var selectedState = States?.Find(x => x.StateCode == StateCode);
            // No state selected, or a state missing from the configured list, ends the lookup
            // without touching AnnualTaxes.
            if (string.IsNullOrEmpty(StateCode) || selectedState == null)
                return;
            if (selectedState.IsShowAnnualTax)
            {
                // Passing false asks the page to scroll for a non-suggestion purpose, before the
                // network call starts.
                OnScrollToPropertyAddress?.Invoke(false);
                var annualTax = InputControls.ToList().Find(id => id.ControlId == "AnnualTaxes");
                // Calculators without an AnnualTaxes control have nowhere to put the result, so
                // the service is not called.
                if (annualTax == null)
                    return;
                var taxInfo = await _services.UserService.GetPropertyTax(propertyAddress, _services.AppCache.State.UserInfo.UserId,
                    StateCode, App.DeviceType, App.DeviceDensity,
                    _services.AppCache.State.UserInfo.CompanyCode, _services.AppCache.State.UserInfo.UserCode);
                // The value is only written when records came back and the error part carries no
                // error code. Otherwise AnnualTaxes keeps its current value.
                if (taxInfo.Data.Item1 != null && taxInfo.Data.Item1?.Records != null && string.IsNullOrEmpty(taxInfo.Data.Item2?.ErrorCode))
                {
                    annualTax.DefaultValue = CalculatorDataParser.ParseNumericValue(taxInfo.Data.Item1.Records[0].Tax.TaxBilledAmount, "$");
                }
            }
        }
        catch (Exception ex)
        {
            HandleUIError(ex);
        }
    }

    /// <summary>
    /// Runs synchronously and returns a completed task. The switch state maps to "Yes" or "No" in
    /// DefaultValue before dependent controls are updated from it.
    /// </summary>
    public Task SwitchToggled(CalculatorControl selectedItem)
    {
        if (selectedItem == null)
            return Task.CompletedTask;

        try
        {
            selectedItem.DefaultValue = selectedItem.IsSwitchEnabled ? "Yes" : "No";

            // The dropdown value must be updated before UpdateImpactedFields, since impacted
            // fields are recomputed from this control's value.
            CalculatorDataParser.UpdateDropdownControlValue(selectedItem);
            CalculatorDataParser.UpdateImpactedFields(selectedItem);

            // A control names an optional plugin, which receives snapshots of both the main and
            // optional control lists.
            if (!string.IsNullOrEmpty(selectedItem.Plugin))
            {
                InputScreenPluginHelper.InvokePluginMethod(selectedItem.Plugin, InputControls.ToList(), AdditionalInputControls.ToList());
            }

            EnableDisableCalculateButton();
        }
        catch (Exception ex)
        {
            HandleUIError(ex);
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Same update sequence as SwitchToggled, plus cleanup of optional rows the new selection has
    /// hidden.
    /// </summary>
    private Task PickerTapped(CalculatorControl selectedItem)
    {
        if (selectedItem == null)
            return Task.CompletedTask;

        try
        {
            // A negative index means nothing is selected, so nothing is updated.
            if (selectedItem.SelectedIndex < 0)
                return Task.CompletedTask;

            CalculatorDataParser.UpdateDropdownControlValue(selectedItem);
            CalculatorDataParser.UpdateImpactedFields(selectedItem);
            // Enumerable.Reverse buffers the items before yielding, so removing rows from
            // AdditionalDisplayControls inside this loop does not disturb the enumeration. Only
            // rows with both IsVisible and IsNestedControlVisible false are removed.
            foreach (var control in AdditionalDisplayControls.Reverse())
            {
                if (!control.IsVisible && !control.IsNestedControlVisible)
                {
                    // Marks that the optional rows were changed by a picker rather than through
                    // the popup. AddOptionalRows sets it back to false.
                    UpdatedOptionalFields = true;
                    AdditionalEntryCellRemoveAction(control);
                }
            }

            if (!string.IsNullOrEmpty(selectedItem.Plugin))
            {
                InputScreenPluginHelper.InvokePluginMethod(selectedItem.Plugin, InputControls.ToList(), AdditionalInputControls.ToList());
            }

            EnableDisableCalculateButton();
        }
        catch (Exception ex)
        {
            HandleUIError(ex);
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Strips the formatting symbol when a field gains focus, so the user edits the raw number.
    /// AddFieldUnfocused puts the symbol back.
    /// </summary>
    private static Task AddFieldFocused(object item)
    {
        var unfocusedItem = item as CalculatorControl;
        unfocusedItem.DefaultValue = CalculatorDataParser.RemoveSymbol(unfocusedItem.DefaultValue, true);
        return Task.CompletedTask;
    }

    private async Task AddFieldUnfocused(object item)
    {
        try
        {
            var unfocusedItem = item as CalculatorControl;
            // Reformats the typed value with the control's own symbol, for example adding "$" back
            // to a price.
            unfocusedItem.DefaultValue = CalculatorDataParser.ParseNumericValue(unfocusedItem.DefaultValue, unfocusedItem.Symbol);
            EnableDisableCalculateButton();
            // TotalCommission is recomputed from the buyer and seller values, but only when the
            // calculator has a total field and one of those two fields just lost focus.
            if (InputControls.Any(x => x.ControlId == "TotalCommission"))
            {
                if (unfocusedItem.ControlId.Equals("BuyerCommission") || unfocusedItem.ControlId.Equals("SellerCommission"))
                {
                    InputControls.First(x => x.ControlId == "TotalCommission").DefaultValue =
                        CalculatorDataParser.UpdateTotalCommission(InputControls.ToList().Find((x) => x.ControlId == "BuyerCommission")?.DefaultValue,
                            InputControls.ToList().Find((x) => x.ControlId == "SellerCommission")?.DefaultValue);
                }
            }

            // Leaving any field closes the address suggestion dropdown.
            if (IsDropdownVisible)
            {
                IsDropdownVisible = false;
            }

            // A non-empty PropertyAddress field starts the tax lookup with the typed text, the
            // same as picking a suggestion.
            if ((unfocusedItem.ControlId.Equals("PropertyAddress")) && !string.IsNullOrEmpty(unfocusedItem.DefaultValue))
            {
                await GetPropertyTax(unfocusedItem.DefaultValue);
            }
        }
        catch (Exception e)
        {
            // Errors here are only logged, not shown to the user.
            AppLogger.LogException(e);
        }
    }

    /// <summary>
    /// Local calculation path. Empty pickers become "0" so the validators and calculators always
    /// see a number.
    /// </summary>
    private async Task StaticCalculators(string validationMessege)
    {
        InputControls.ForEach((ctrl) =>
        {
            if (ctrl.UiType == CalculatorControlEnums.Picker && string.IsNullOrEmpty(ctrl.DefaultValue))
                ctrl.DefaultValue = "0";
        });

        // The incoming message is replaced by the validator matching the calculator code. For any
        // other ADDCALC code it stays as passed in, which is "ok" when called from DoCalculate.
        if (SelectedCalculator.CalculatorCode == "ADDCALCRB")
        {
            validationMessege = InputValidationHelper.ValidateStaticCalcRentBuy(InputControls);
        }
        if (SelectedCalculator.CalculatorCode == "ADDCALCMP")
        {
            validationMessege = InputValidationHelper.ValidateStaticCalcMonthlyPayment(InputControls);
        }
        if (SelectedCalculator.CalculatorCode == "ADDCALCREFI")
        {
            validationMessege = InputValidationHelper.ValidateStaticCalcRefi(InputControls);
        }
        if (validationMessege != "ok")
        {
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => { await AppPopupInputService.ShowMessageOkAlertPopup("Error", validationMessege, "OK"); });
            return;
        }

        // Stays empty if the code matches none of the three calculators, and the output page then
        // receives no sub items.
        var item = new List<SectionItems>();

        if (SelectedCalculator.CalculatorCode == "ADDCALCRB")
        {
            item = await RvbCalculateHelper.Calculate(InputControls);
        }
        if (SelectedCalculator.CalculatorCode == "ADDCALCMP")
        {
            item = await MpcCalculate.Calculate(InputControls);
        }
        if (SelectedCalculator.CalculatorCode == "ADDCALCREFI")
        {
            item = await NrcCalculate.Calculate(InputControls);
        }
        // Result items get sequential automation ids in list order. For example, three items get
        // "0", "1" and "2".
        if (item != null && item.Count > 0)
        {
            var count = 0;
            item.ForEach(item =>
            {
                item.AutomationId = count.ToString();
                count++;
            });
        }

        var output = new OutputFields()
        {
            SectionItems = new SectionItems { SubItems = item },
        };

        var lastItem = InputControls;
        // The last input control is flagged so the output page can render it as the end of the
        // list.
        lastItem[lastItem.Count - 1].IsLastItemInList = true;
        IsDirty = false;
        var navigationParameter = new Dictionary<string, object>
        {
            {"CalculatorInputData",  InputControls.ToList() },
            {"CalculatorOutputData", output },
            {"CompanyCode", CompanyCode },
            {"CompanyGUID", CompanyGuid},
            {"CompanyDetails", CompanyDetails },
            {"SelectedCalculator", SelectedCalculator },
            {"CalculatorName", SelectedCalculator.CalculatorName },
        };
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () => { await AppNavigationService.NavigateToAsync("StaticCalcOutputPage", navigationParameter); });
    }

    /// <summary>
    /// Appends the optional controls marked ShowInOutput to both lists and returns the same two
    /// list instances. An empty OtherCommission is first filled from FetchCommissionValue, waited
    /// on synchronously through Result.
    /// </summary>
    private (List<CalculatorControl>, List<CalculatorControl>) AddAdditionalFields(IEnumerable<CalculatorControl> additionalFieldToBeDisplayed, List<CalculatorControl> calculatorControls, List<CalculatorControl> calculatorControlsForEmail)
    {
        if (additionalFieldToBeDisplayed == null)
            return (calculatorControls, calculatorControlsForEmail);
        if (additionalFieldToBeDisplayed.Any(x => x.ControlId.Equals("OtherCommission") && string.IsNullOrWhiteSpace(x.DefaultValue)))
        {
            additionalFieldToBeDisplayed.First(x => x.ControlId.Equals("OtherCommission")).DefaultValue = FetchCommissionValue().Result.otherCommission;
        }
        calculatorControls.AddRange(additionalFieldToBeDisplayed);
        calculatorControlsForEmail.AddRange(additionalFieldToBeDisplayed);
        return (calculatorControls, calculatorControlsForEmail);
    }

    /// <summary>
    /// Service calculation path. The display list and the email list start as separate copies of
    /// InputControls and both receive the optional output controls, but only the display list is
    /// filtered afterwards.
    /// </summary>
    private async Task DynamicCalculators()
    {
        AppSpinner.ShowLoading();
        var calculatorControls = InputControls.ToList();
        var calculatorControlsForEmail = InputControls.ToList();
        var additionalFieldToBeDisplayed = AdditionalInputControls.Where(x => x.ShowInOutput);
        var (tempCalculatorControls, tempCalculatorControlsForEmail) = AddAdditionalFields(additionalFieldToBeDisplayed, calculatorControls, calculatorControlsForEmail);
        calculatorControls = tempCalculatorControls;
        calculatorControlsForEmail = tempCalculatorControlsForEmail;
        // The condition reduces to removing every control that is not both ShowInOutput and
        // IsVisible.
        calculatorControls.RemoveAll(x => (!x.ShowInOutput || (x.ShowInOutput && !x.IsVisible)));
        var lastItem = calculatorControls;
        lastItem[lastItem.Count - 1].IsLastItemInList = true;

        // The request is built from all main and optional controls, whatever their visibility or
        // output flags.
        var commonControlDictionary = InputControls.ToList().ConvertCalcControlsModelToDictionary(AdditionalInputControls.ToList());
        var request = commonControlDictionary.CreateInputDataReq();
        var additionalParams = new Dictionary<string, string?>()
        {
            {"DeviceType", App.DeviceType },
            {"DeviceDensity", App.DeviceDensity },
            {"CompanyCode", CompanyCode },
            {"CalculatorCode", CalcCode },
            {"CalculatorName", SelectedCalculator.CalculatorName },
            {"UserCode", _services.AppCache.State.UserInfo.UserCode },
            {"UserId", _services.AppCache.State.UserInfo.UserId }
        };

        var response = await _services.CalculatorService.DoCalculate(CompanyGuid, request, additionalParams);

        // On a failed call, the error is reported through the error service and no navigation
        // happens. DoCalculate still hides the spinner afterwards.
        if (response.Status == Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Failure)
        {
            AppErrorService.AddError(response.ErrorMessage);
            await AppErrorService.ProcessErrors();
            return;
        }
        string errorDescription = string.Empty;
        if (response.Data.Item1 != null)
        {
            // to fill out the headers for scrollable calculators
            Headers = null;
            // Headers exist only for multi-section results, one per section in order, with the
            // first selected. Three sections give indices 0, 1 and 2 with index 0 selected. A
            // single section leaves Headers null.
            if (response.Data.Item1.OutputData.Count > 1)
            {
                AllCalculatorOutputData = response.Data.Item1.OutputData;
                var index = 0;
                Headers = new ObservableCollection<ScrollableHeaderItemModel>();

                foreach (var output in response.Data.Item1.OutputData)
                {
                    var scrollableObj = new ScrollableHeaderItemModel()
                    {
                        Header = output.SectionHeader,
                        IsSelected = false,
                        Index = index
                    };
                    Headers.Add(scrollableObj);
                    index++;
                }
                Headers[0].IsSelected = true;
            }
            // Optional rows the user renamed carry NewTitle, and those labels replace the matching
            // names in the returned output.
            var additionalDropdownFields = AdditionalDisplayControls.Where(l => l.IsLabelEditableField && !string.IsNullOrWhiteSpace(l.NewTitle)).ToList();
            response.Data.Item1.OutputData = CalculatorDataParser.RenameEditableFieldinResponse(additionalDropdownFields, response.Data.Item1.OutputData);
            // Cleared before the search so a value from an earlier calculation is not kept when
            // the configured field is absent from this result.
            EstSalesPrice = string.Empty;
            OutputFieldTitleinQuoteCard = string.Empty;
            FindOutputDataForQuoteCard(response.Data.Item1.OutputData);
            IsDirty = false;
        }
        else if (response.Data.Item2 != null)
        {
            // An error payload still navigates to the output page, with the description passed
            // along and CalculatorOutputResponse set to null.
            errorDescription = response.Data.Item2.ErrorDescription;
        }
        var calcCode = SelectedCalculator.CalculatorCode;
        var navigationParameter = new Dictionary<string, object>
        {
            {"CalculatorInputData",  calculatorControls },
            {"CalculatorInputDataOriginal",  calculatorControlsForEmail },
            {"AdditionalCalculatorInputData",  AdditionalInputControls.ToList() },
            {"Headers", Headers },
            {"DesNetProc", calculatorControls.Find(x => x.ControlId.Contains("DesNetProc"))?.DefaultValue },
            {"SalesPrice", calculatorControls.Find(x => x.ControlId.Contains("SalesPrice"))?.DefaultValue },
            {"LoanAmount",  calculatorControls.Find(x => x.ControlId.Contains("LoanAmount"))?.DefaultValue },
            {"CalculatorOutputResponse", response.Data.Item1 },
            {"EstSalesPrice", EstSalesPrice },
            {"OutputFieldTitleinQuoteCard", OutputFieldTitleinQuoteCard.ToUpper() },
            {"CompanyCode", CompanyCode },
            {"CompanyGUID", CompanyGuid},
            {"CompanyDetails", CompanyDetails},
            {"SelectedCalculator", SelectedCalculator },
            {"CalcType", calcCode.ToString()},
            {"CalcName", SelectedCalculator.CalculatorName.ToString() },
            {"IsFromInputPage", true },
            {"CloneQuotes", null },
            {"CommonControlDictionary", InputControls.ToList().ConvertCalcControlsModelToDictionary(AdditionalInputControls.ToList()) },
            {"QuoteName", QuoteName },
            {"quotes", EditingQuote },
            {"ErrorDescription", errorDescription },
        };
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () => { await AppNavigationService.NavigateToAsync("CalculatorOutputPage", navigationParameter); });
        AppSpinner.HideLoading();
    }

    /// <summary>
    /// Validation runs on the main thread, and only the exact string "ok" counts as passing. Any
    /// other text is the message shown in the error popup.
    /// </summary>
    private async Task DoCalculate()
    {
        try
        {
            var validationMessege = string.Empty;
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                validationMessege = await InputValidationHelper.ValidateInputData(InputControls);
            });

            if (validationMessege != "ok")
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () => { await AppPopupInputService.ShowMessageOkAlertPopup("Error", validationMessege, "OK"); });
                return;
            }

            // Codes containing "ADDCALC" are computed locally. Every other code goes to the
            // calculator service.
            if (SelectedCalculator.CalculatorCode.Contains("ADDCALC"))
            {
                await StaticCalculators(validationMessege);
            }
            else
            {
                await DynamicCalculators();
            }
            // Reached after both paths, including the early returns inside them, so the spinner
            // shown by DynamicCalculators is always hidden here unless an exception skips to the
            // catch.
            AppSpinner.HideLoading();
        }
        catch (Exception ex)
        {
            HandleUIError(ex);
        }
    }

    /// <summary>
    /// Looks up the company's quote card configuration for the current calculator, then searches
    /// each output section for the configured field key. It checks the section itself, then its sub
    /// items, then one level deeper. Every section is searched, so a match in a later section
    /// overwrites an earlier one.
    /// </summary>
    private void FindOutputDataForQuoteCard(List<OutputFields> outputFields)
    {
        var selectedCalculatorQuoteCardOutput = CompanyDetails.CalculatorConfig.ShowOutputInQuoteCard.Find((x) => x.CalculatorCode == SelectedCalculator.CalculatorCode);
        if (selectedCalculatorQuoteCardOutput == null || selectedCalculatorQuoteCardOutput == new OutputFieldValue())
            return;
        outputFields.ForEach(outputField =>
        {
            if (outputField.SectionItems.FieldName == selectedCalculatorQuoteCardOutput.DisplayFieldKey)
            {
                EstSalesPrice = CalculatorDataParser.ParseNumericValue(outputField.SectionItems.DisplayValue, "$");
                OutputFieldTitleinQuoteCard = outputField.SectionItems.DisplayName;
            }
            else
            {
                var nestedSectionItems = outputField.SectionItems.SubItems.Find(x => x.FieldName == selectedCalculatorQuoteCardOutput.DisplayFieldKey);
                if (nestedSectionItems != null)
                {
                    EstSalesPrice = CalculatorDataParser.ParseNumericValue(nestedSectionItems.DisplayValue, "$");
                    OutputFieldTitleinQuoteCard = nestedSectionItems.DisplayName;
                }
                else
                {
                    foreach (var section in outputField.SectionItems.SubItems)
                    {
                        var nestedField = section?.SubItems?.Find(x => x.FieldName == selectedCalculatorQuoteCardOutput.DisplayFieldKey);
                        if (nestedField != null)
                        {
                            EstSalesPrice = CalculatorDataParser.ParseNumericValue(nestedField.DisplayValue, "$");
                            OutputFieldTitleinQuoteCard = nestedField.DisplayName;
                            // Stops only the innermost scan for this section. The outer ForEach
                            // still moves on to the next section.
                            break;
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Shows the optional-field popup with the visible optional controls. A string result ends the
    /// method with nothing changed. Otherwise the displayed rows are rebuilt from the returned
    /// list.
    /// </summary>
    private async Task AddOptionalRows()
    {
        // Unfocuses any active entry before the popup opens, so no field keeps focus behind it.
        ThreadingHelpers.InvokeOnMainThread(() =>
        {
            var unfocusedItem = App.CurrentEntry;
            if (unfocusedItem is not null)
            {
                unfocusedItem.Unfocus();
            }
        });

        var result = await AppPopupInputService.ShowCalculatorOptionalInputPopup("Select as many options from the list below", AdditionalControlsToShowInPopup);
        if (result is string)
            return;
        UpdatedOptionalFields = false;
        // Only items with both IsVisible and IsNestedControlVisible set are displayed, the same
        // rule ApplyQueryAttributes uses for edits.
        AdditionalDisplayControls = new ObservableCollection<CalculatorControl>((result as List<CalculatorControl>).Where(l => l.IsVisible && l.IsNestedControlVisible));
        // New rows need their picker placeholders, so they are announced on the same channel
        // OnPageLoad uses.
        WeakReferenceMessenger.Default.Send<object, string>(AdditionalDisplayControls.ToList(), "PickerPlaceholder");
        OnScrollToBottom?.Invoke(true);
    }

    /// <summary>
    /// A null popup result leaves the label untouched. An empty result clears NewTitle, and the
    /// display title then falls back to Title with any '*' removed.
    /// </summary>
    private async Task EditAdditionalEntryCellPlaceholderAction(CalculatorControl sender)
    {
        var editedValue = string.Empty;
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () => { editedValue = await AppPopupInputService.ShowInputTextOkCancelAlertPopup("Rename Fee", "Change label here", "Save", "Cancel", "Field cannot be empty.."); });
        if (editedValue != null)
        {
            sender.NewTitle = editedValue;
            sender.DisplayTitle = string.IsNullOrEmpty(sender.NewTitle) ? sender.Title.Replace("*", string.Empty) : sender.NewTitle;
        }
    }

    /// <summary>
    /// Undoes an optional row. The matching control in AdditionalInputControls, found by ControlId,
    /// has its nested visibility, rename and value reset before the row leaves the displayed
    /// collection.
    /// </summary>
    private Task AdditionalEntryCellRemoveAction(CalculatorControl sender)
    {
        if (sender is null)
        {
            return Task.CompletedTask;
        }

        ThreadingHelpers.InvokeOnMainThread(() =>
        {
            var unfocusedItem = App.CurrentEntry;
            if (unfocusedItem is not null)
            {
                unfocusedItem.Unfocus();
            }
        });

        // First throws when no optional control has this ControlId, so displayed rows must come
        // from AdditionalInputControls.
        var updateOptionalFields = AdditionalInputControls.First(x => x.ControlId.Equals(sender.ControlId));
        updateOptionalFields.IsNestedControlVisible = false;
        updateOptionalFields.NewTitle = string.Empty;
        updateOptionalFields.DisplayTitle = updateOptionalFields.Title.Replace("*", string.Empty);
        // Pickers go back to SetDefaultValue even when it is null. Other controls keep their
        // current value if no default is configured.
        if (updateOptionalFields.UiType == CalculatorControlEnums.Picker)
        {
            updateOptionalFields.DefaultValue = sender.SetDefaultValue;
        }
        else
        {
            updateOptionalFields.DefaultValue = sender.SetDefaultValue ?? sender.DefaultValue;
        }

        if (updateOptionalFields.UiType == CalculatorControlEnums.Switch)
        {
            // The switch state is rebuilt from the restored value, case-insensitively. "Yes" turns
            // it on, and anything else, including null, turns it off.
            updateOptionalFields.IsSwitchEnabled = updateOptionalFields.DefaultValue?.ToLower() == "yes";
        }
        _ = AdditionalDisplayControls.Remove(sender);
        return Task.CompletedTask;
    }

    /// <summary>
    /// A required field is a visible Text or Picker control whose Title contains '*'. It counts as
    /// missing when its value is blank or equals "Select". For example, Title "Sales Price*" with
    /// value "" disables Calculate, while the same field with "Select" hidden is ignored.
    /// </summary>
    private void EnableDisableCalculateButton()
    {
        try
        {
            var emptyFieldFound = InputControls.FirstOrDefault(ctrl =>
            {
                if (ctrl.UiType == CalculatorControlEnums.Text || ctrl.UiType == CalculatorControlEnums.Picker)
                {
                    if (ctrl.IsVisible && ctrl.Title.Contains('*'))
                        return (string.IsNullOrWhiteSpace(ctrl.DefaultValue) || ctrl.DefaultValue.Equals("Select"));
                }
                return false;
            });
            if (emptyFieldFound == null)
            {
                // Button colors come from application resources keyed "backgroundColor" and
                // "AppDisabledColor". A missing key throws and only reaches the console.
                CalculateButtonBgColor = (Color)Application.Current.Resources["backgroundColor"];
                IsCalculateEnable = true;
            }
            else
            {
                CalculateButtonBgColor = (Color)Application.Current.Resources["AppDisabledColor"];
                IsCalculateEnable = false;
            }
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    /// <summary>
    /// Local calculators return to the root without asking. Other calculators ask first, and a
    /// "Cancel" answer keeps the user on the page. QuoteName is cleared only on the confirmed path,
    /// while EditingQuote is cleared on both.
    /// </summary>
    internal async Task GoBackAction()
    {
        if (SelectedCalculator.CalculatorCode.ToString().Contains("ADDCALC"))
        {
            IsDirty = false;
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => { await AppNavigationService.GoToRootAsync(); });

        }
        else
        {
            var answer = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Exit Quote?", "This quote will not be saved.", "Exit", "Cancel");
            if (answer.Equals("Cancel"))
                return;
            IsDirty = false;
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => { await AppNavigationService.GoToRootAsync(); });
            QuoteName = string.Empty;
        }
        EditingQuote = null;
    }

    /// <summary>
    /// Needs at least three characters of search text. The lookup token comes from the app cache,
    /// or is fetched and saved when empty. The search is limited to the currently selected state,
    /// with 3 passed as a request parameter.
    /// </summary>
    public async Task GetPropertyAddress()
    {
        try
        {
            if (string.IsNullOrEmpty(PropertySearchText) || PropertySearchText.Length < 3)
            {
                return;
            }

            var melissaToken = _services.AppCache.State.MelissaToken;
            if (string.IsNullOrEmpty(melissaToken))
            {
                melissaToken = await _services.UserService.GetMelissaToken();
                AppStorageHelper.SaveMelissaToken(_services, melissaToken);
            }

            FetchCityStateCode();
            var propertyAddressList = await _services.UserService.GetMelissaData(PropertySearchText, melissaToken, 3, StateCode);
            if (propertyAddressList.Data.Item1 != null)
            {
                PropertyAddressList = propertyAddressList.Data.Item1;
                // Each suggestion gets 45 units of height, so four addresses give a 180-unit list.
                DropdownListViewHeight = 45 * PropertyAddressList.Count;
                IsDropdownVisible = true;
                // When the address field is one of the main inputs the page scrolls to it.
                // Otherwise the field sits among the optional rows, which are at the bottom, and
                // IsPropertyAddressOptional is set only on iOS.
                if (this.InputControls.Any(controlId => controlId.ControlId == "PropertyAddress"))
                {
                    OnScrollToPropertyAddress?.Invoke(true);
                }
                else
                {
                    IsPropertyAddressOptional = DeviceInfo.Platform == DevicePlatform.iOS;
                    OnScrollToBottom?.Invoke(true);
                }
            }
            else
            {
                // No data resets the suggestions to an empty list and collapses the dropdown.
                PropertyAddressList = new ObservableCollection<PropertyAddress>();
                DropdownListViewHeight = 0;
                IsDropdownVisible = false;
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// StateCode is cleared first, so it never keeps a code from an earlier selection. The State
    /// control's value is stripped of special characters and matched against the cached state list,
    /// by exact name ignoring case first, then by the first state whose name it contains. For
    /// example, "Texas (TX)" becomes "Texas TX" and matches "Texas" on the second pass.
    /// </summary>
    private void FetchCityStateCode()
    {
        StateCode = string.Empty;
        var selectedState = string.Empty;
        var state = InputControls.FirstOrDefault(id => id.ControlId == "State");
        if (state != null)
        {
            selectedState = state.DefaultValue;
        }

        selectedState = RemoveSpecialChars(selectedState);
        // The comparison is ordinal, so only an exact "SELECT" stops the lookup here.
        if (selectedState == "SELECT")
        {
            return;
        }
        var stateDetails = _services.AppCache.State.StatesList;
        var selectedStateDetails = stateDetails.Find(s => selectedState.Equals(s.StateName, StringComparison.OrdinalIgnoreCase))
            ?? stateDetails.Find(s => selectedState.Contains(s.StateName, StringComparison.OrdinalIgnoreCase));
        if (selectedStateDetails != null)
        {
            StateCode = selectedStateDetails.StateCode;
        }
    }

    /// <summary>
    /// Keeps ASCII letters, digits, spaces and underscores only. The 100 ms limit makes Regex throw
    /// RegexMatchTimeoutException instead of running longer.
    /// </summary>
    private static string RemoveSpecialChars(string input)
    {
        return Regex.Replace(input, "[^0-9a-zA-Z\\ _]", string.Empty, RegexOptions.None, TimeSpan.FromMilliseconds(100));
    }
    /// <summary>
    /// Shell delivers navigation parameters here. Every key except "IsEdit" and
    /// "AdditionalDisplayControls" is read through the indexer, so a missing key throws
    /// KeyNotFoundException. HandleUIError then reports it, and properties assigned before the
    /// failing key keep their new values.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            if (query != null && query.Count > 0)
            {
                var companyDetails = query["CompanyDetails"];
                this.InputControls = (ObservableCollection<CalculatorControl>)query["InputControls"];
                AdditionalInputControls = (ObservableCollection<CalculatorControl>)query["AdditionalInputControls"];
                IsOptionalInfoVisible = (bool)query["IsOptionalInfoVisible"];
                SelectedCalculator = (Calculator)query["SelectedCalculator"];
                CalcCode = (string)query["CalcCode"];
                // used in case of edit
                EstSalesPrice = (string)query["EstSalesPrice"];
                EditingQuote = (Quotes)query["EditingQuote"];
                QuoteName = (string)query["QuoteName"];
                CompanyDetails = (Company)companyDetails;
                // Company code and GUID are taken from the company object rather than separate
                // keys, so they always agree with CompanyDetails.
                CompanyCode = CompanyDetails.CompanyCode;
                CompanyGuid = CompanyDetails.CompanyGUID;
                States = (List<States>)query["States"];
                // Only the presence of "IsEdit" matters, not its value. An edit rebuilds the
                // displayed rows from the optional controls already marked visible.
                if (query.TryGetValue("IsEdit", out _))
                {
                    AdditionalDisplayControls = new ObservableCollection<CalculatorControl>(AdditionalInputControls.Where(l => l.IsVisible && l.IsNestedControlVisible));
                }
                else
                {
                    // ??= keeps any displayed rows the view model already holds, and the query's
                    // collection is only used when there are none.
                    AdditionalDisplayControls ??= (ObservableCollection<CalculatorControl>)query["AdditionalDisplayControls"];
                }
                // Clearing the dictionary stops Shell from passing the same values again when the
                // page is returned to, which would otherwise overwrite edits made since.
                query.Clear();

            }
        }
        catch (Exception ex)
        {
            HandleUIError(ex);
        }
    }

    #endregion
}
