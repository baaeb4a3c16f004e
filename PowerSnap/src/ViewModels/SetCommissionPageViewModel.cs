/*
 * Drives a page where the buyer's, seller's and other commission values are entered, checked,
 * saved to the user profile and then handed on to an input page together with the calculator
 * context. ApplyQueryAttributes receives that context and also seeds the commission strings and
 * amounts. Focus and unfocus commands strip and reapply symbols on the three entries, and
 * recompute the total from the buyer and seller fields. NextButtonTapped validates, fills blank
 * fields from fetched values, saves them, updates the user through UserService and navigates
 * forward. GoToPreviousPageTapped saves when there is something to save and then goes back.
 */
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Windows.Input;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using System.Collections.ObjectModel;
using PowerSnap.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using System;
using Renvetor.ElneLia.Mobile.Core;

namespace PowerSnap.ViewModels;

/// <summary>
/// set commission information viewmodel
/// </summary>
public class SetCommissionPageViewModel : ViewModelBase, IQueryAttributable
{
    #region Private Fields
    /// <summary>
    /// The three amounts are only assigned from the navigation query in this class; nothing here
    /// reads them back.
    /// </summary>
    private double _buyersAmount;
    private double _sellersAmount;
    private double _othersAmount;

    /// <summary>
    /// Commission values are kept as display strings: RemoveSymbol is applied on focus and
    /// ParseNumericValue with a "%" or "$" argument on unfocus. Validation therefore strips symbols
    /// again before parsing.
    /// </summary>
    private string _buyersCommissionValue;
    private string _sellersCommissionValue;
    private string _othersCommissionValue;
    private string _totalCommissionValue;
    private bool _isNextVisible;

    private List<States> _states;

    private ObservableCollection<CalculatorControl> _inputControls;
    private ObservableCollection<CalculatorControl> _additionalInputControls;
    private ObservableCollection<CalculatorControl> _additionalDisplayControls;

    private List<CalculatorMasterControl> _masterDataList;
    private string _calcCode;
    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the Buer's Amount value
    /// </summary>
    public double BuyersAmount
    {
        get => _buyersAmount;
        set
        {
            // Exact double comparison: assigning the same value raises no PropertyChanged, so
            // bindings are not refreshed needlessly.
            if (_buyersAmount == value)
                return;

            _buyersAmount = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the Seller's Amount value
    /// </summary>
    public double SellersAmount
    {
        get => _sellersAmount;
        set
        {
            if (_sellersAmount == value)
                return;

            _sellersAmount = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the Others Amount value
    /// </summary>
    public double OthersAmount
    {
        get => _othersAmount;
        set
        {
            if (_othersAmount == value)
                return;

            _othersAmount = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the Buyer Commission value
    /// </summary>
    public string BuyersCommissionValue
    {
        get => _buyersCommissionValue;
        set
        {
            // Ordinal comparison treats two nulls as equal, so assigning null over null raises no
            // notification.
            if (string.Equals(_buyersCommissionValue, value, StringComparison.Ordinal))
                return;

            _buyersCommissionValue = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the Seller Commission value
    /// </summary>
    public string SellersCommissionValue
    {
        get => _sellersCommissionValue;
        set
        {
            if (string.Equals(_sellersCommissionValue, value, StringComparison.Ordinal))
                return;

            _sellersCommissionValue = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the others commission value
    /// </summary>
    public string OthersCommissionValue
    {
        get => _othersCommissionValue;
        set
        {
            if (string.Equals(_othersCommissionValue, value, StringComparison.Ordinal))
                return;

            _othersCommissionValue = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the total Commission value
    /// </summary>
    public string TotalCommissionValue
    {
        get => _totalCommissionValue;
        set
        {
            if (string.Equals(_totalCommissionValue, value, StringComparison.Ordinal))
                return;

            _totalCommissionValue = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether next button to be visible
    /// </summary>
    public bool IsNextVisible
    {
        get => _isNextVisible;
        set
        {
            if (_isNextVisible == value)
                return;

            _isNextVisible = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the States
    /// </summary>
    public List<States> States
    {
        get => _states;
        set
        {
            // List does not override Equals, so this is a reference check: only a new list
            // instance notifies, and changes made in place to the same list raise nothing here.
            if (Equals(_states, value))
                return;

            _states = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the InputControls
    /// </summary>
    public ObservableCollection<CalculatorControl> InputControls
    {
        get => _inputControls;
        set
        {
            if (Equals(_inputControls, value))
                return;

            _inputControls = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the AdditionalInputControls
    /// </summary>
    public ObservableCollection<CalculatorControl> AdditionalInputControls
    {
        get => _additionalInputControls;
        set
        {
            if (Equals(_additionalInputControls, value))
                return;

            _additionalInputControls = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the AdditionalDisplayControls
    /// </summary>
    public ObservableCollection<CalculatorControl> AdditionalDisplayControls
    {
        get => _additionalDisplayControls;
        set
        {
            if (Equals(_additionalDisplayControls, value))
                return;

            _additionalDisplayControls = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the MasterDataList
    /// </summary>
    public List<CalculatorMasterControl> MasterDataList
    {
        get => _masterDataList;
        set
        {
            if (Equals(_masterDataList, value))
                return;

            _masterDataList = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the CalcCode value
    /// </summary>
    public string CalcCode
    {
        get => _calcCode;
        set
        {
            if (string.Equals(_calcCode, value, StringComparison.Ordinal))
                return;

            _calcCode = value;
            RaisePropertyChanged();
        }
    }





    /// <summary>
    /// Bound to the buyer entry's focus; the matching unfocused command reformats the value and
    /// updates the total.
    /// </summary>
    public ICommand BuyersCommissionFocusedCommand
    {
        get;
    }

    public ICommand BuyersCommissionUnfocusedCommand
    {
        get;
    }

    public ICommand SellersCommissionFocusedCommand
    {
        get;
    }

    public ICommand SellersCommissionUnfocusedCommand
    {
        get;
    }

    public ICommand OthersCommissionFocusedCommand
    {
        get;
    }


    public ICommand OthersCommissionUnfocusedCommand
    {
        get;
    }

    /// <summary>
    /// Both timer commands are built with a can-execute delegate that always returns true.
    /// </summary>
    public CustomDelegateTimerCommand GoToPreviousPageCommand
    {
        get;
    }

    public CustomDelegateTimerCommand NextButtonTappedCommand
    {
        get;
    }

    #endregion

    #region Constructor
    /// <summary>
    /// Every command is created once here and exposed through get-only properties, so bindings see
    /// the same instance for the page's lifetime.
    /// </summary>
    public SetCommissionPageViewModel(IPowerSnapApiServices services,
        IAppSettings appSettings) : base(services, appSettings)
    {

        BuyersCommissionFocusedCommand = new Command(BuyersCommissionFocused);

        BuyersCommissionUnfocusedCommand = new Command(BuyersCommissionUnFocused);

        SellersCommissionFocusedCommand = new Command(SellersCommissionFocused);

        SellersCommissionUnfocusedCommand = new Command(SellersCommissionUnFocused);

        OthersCommissionFocusedCommand = new Command(OthersCommissionFocused);

        OthersCommissionUnfocusedCommand = new Command(OthersCommissionUnFocused);
        GoToPreviousPageCommand = new CustomDelegateTimerCommand(GoToPreviousPageTapped, () => true);
        NextButtonTappedCommand = new CustomDelegateTimerCommand(NextButtonTapped, () => true);
    }

    private async Task GoToPreviousPageTapped()
    {
        // A save is attempted only when the buyer or seller field has text; an Others value on its
        // own does not trigger it.
        if (!string.IsNullOrEmpty(BuyersCommissionValue) || !string.IsNullOrEmpty(SellersCommissionValue))
        {
            // The user record is pushed through CreateUserAsync only when
            // SaveProfileCommissionData reports true, and the result of that call is not
            // inspected.
            if (await AppStorageHelper.SaveProfileCommissionData(_services, BuyersCommissionValue, SellersCommissionValue, OthersCommissionValue))
            {
                await _services.UserService.CreateUserAsync(App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo.ShallowCopy());
            }
        }
        // Going back happens whether or not a save was attempted or succeeded, and it is
        // marshalled to the main thread.
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await AppNavigationService.GoBackAsync(true);
        });
    }

    private async Task NextButtonTapped()
    {
        try
        {
            // Validation runs before the spinner is shown, so the alert path returns without any
            // spinner to hide.
            var validateEntry = ValidateEntry();
            if (validateEntry != null)
            {
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", validateEntry, "OK");
                return;
            }

            AppSpinner.ShowLoading();

            (var buyersCmnValue, var sellersCmnValue, var othersCmnValue, var totalCmnValue) = await FetchCommissionValue();

            // Only blank fields take the fetched values, so anything the user typed is kept. For
            // example, with buyer "2.5%" entered and seller empty, only the seller field is
            // filled.
            if (string.IsNullOrWhiteSpace(BuyersCommissionValue))
            {
                BuyersCommissionValue = buyersCmnValue;
            }

            if (string.IsNullOrWhiteSpace(SellersCommissionValue))
            {
                SellersCommissionValue = sellersCmnValue;
            }

            if (string.IsNullOrWhiteSpace(OthersCommissionValue))
            {
                OthersCommissionValue = othersCmnValue;
            }

            // The rest of the flow runs only when the save succeeds; if it fails, execution drops
            // straight to hiding the spinner.
            if (await AppStorageHelper.SaveProfileCommissionData(_services, BuyersCommissionValue, SellersCommissionValue, OthersCommissionValue))
            {

                (buyersCmnValue, sellersCmnValue, othersCmnValue, totalCmnValue) = await FetchCommissionValue();
                User userInfo = _services.AppCache.State.UserInfo.ShallowCopy();
                userInfo.ProfilePicUrl = null;
                userInfo.CompanyLogoPicUrl = null;
                userInfo.IsPictureDeleted = "N";
                userInfo.IsCompanyLogoDeleted = "N";
                // The user sent to CreateUserAsync has both picture URLs nulled and both deleted
                // flags set to "N" before the call.
                var response = await _services.UserService.CreateUserAsync(App.DeviceDensity, App.DeviceType, userInfo);

                // Forward navigation happens only on a successful response; any other status
                // leaves the user on this page.
                if (response.Status == ServiceStatus.Success)
                {
                    (InputControls, AdditionalInputControls) = await AssignCommissionValueinList(InputControls, AdditionalInputControls);

                    // Passes the calculator context along with the updated control lists, sets
                    // IsOptionalInfoVisible to true, and sends EstSalesPrice, EditingQuote and
                    // QuoteName as null.
                    var navigationParameter = new Dictionary<string, object>
                    {
                        {"InputControls", InputControls},
                        {"AdditionalInputControls", AdditionalInputControls},
                        {"IsOptionalInfoVisible", true},
                        {"AdditionalDisplayControls", AdditionalDisplayControls},
                        {"CompanyCode", CompanyCode},
                        {"CompanyGUID", CompanyGuid},
                        {"CompanyDetails", CompanyDetails},
                        {"States", States},
                        {"SelectedCalculator", SelectedCalculator},
                        {"CalcCode", CalcCode},
                        {"EstSalesPrice", null},
                        { "EditingQuote", null },
                        { "QuoteName", null }
                    };

                    // Navigation is scheduled without being awaited, so the spinner is hidden
                    // right after it is queued rather than after the page change.
                    ThreadingHelpers.InvokeOnMainThread(async () =>
                    {
                        await AppNavigationService.NavigateToAsync("InputPage", navigationParameter, true);
                    });
                }
                // Runs after CreateUserAsync whatever its status, as long as the save succeeded.
                await AppErrorService.ProcessErrors();
            }


            AppSpinner.HideLoading();
        }
        catch (Exception e)
        {
            // Catches anything raised above, including a FormatException from parsing a commission
            // value during validation.
            HandleUIError(e);
        }
    }

    /// <summary>
    /// Checks buyer, then seller, then other, and returns the first error message found. Null means
    /// all three passed.
    /// </summary>
    private string ValidateEntry()
    {
        var buyersCommissionValue = ValidateCommissionField("Buyer's", BuyersCommissionValue);
        if (!string.IsNullOrWhiteSpace(buyersCommissionValue))
        {
            return buyersCommissionValue;
        }

        var sellersCommissionValue = ValidateCommissionField("Seller's", SellersCommissionValue);
        if (!string.IsNullOrWhiteSpace(sellersCommissionValue))
        {
            return sellersCommissionValue;
        }

        var othersCommissionValue = ValidateCommissionField("Other", OthersCommissionValue);
        if (!string.IsNullOrWhiteSpace(othersCommissionValue))
        {
            return othersCommissionValue;
        }

        return null;
    }

    /// <summary>
    /// Returns an error message or null. Examples after symbol removal: "1.2.3" fails the dot
    /// count, "5.125" fails the two-decimal rule, "-1" fails the sign check, and "5.12" passes.
    /// </summary>
    private static string ValidateCommissionField(string fieldName, string fieldValue)
    {
        // A blank field counts as valid here because NextButtonTapped later fills blanks with
        // fetched values.
        if (!string.IsNullOrWhiteSpace(fieldValue))
        {
            var commission = CalculatorDataParser.RemoveSymbol(fieldValue, false);
            if (InputValidationHelper.CountStringOccurrences(commission, ".") > 1)
            {
                return $"Enter valid {fieldName} Commission Value";
            }
            if (commission.Contains('.'))
            {
                // This is the number of characters after the first dot. For "5.125" the dot is at
                // index 1, the substring is "125", its length is 3, and the value is rejected.
                var number = commission.Substring(commission.IndexOf('.') + 1, commission.Length - (commission.IndexOf('.') + 1)).Length;
                if (number > 2)
                {
                    return $"Enter valid {fieldName} Commission Value";
                }
            }
            // Convert.ToDecimal parses with the current culture; text it cannot parse throws
            // rather than returning a message.
            if (Convert.ToDecimal(commission) < 0)
            {
                return $"Enter valid  {fieldName}  Commission Value";
            }
        }
        return null;
    }

    private void BuyersCommissionFocused()
    {
        // Removes the displayed symbol so the user edits the bare number.
        BuyersCommissionValue = CalculatorDataParser.RemoveSymbol(BuyersCommissionValue, true);
    }

    private void BuyersCommissionUnFocused()
    {
        BuyersCommissionValue = CalculatorDataParser.ParseNumericValue(BuyersCommissionValue, "%");
        // The total is built from the buyer and seller fields only; the Others value never enters
        // it.
        TotalCommissionValue = CalculatorDataParser.UpdateTotalCommission(BuyersCommissionValue, SellersCommissionValue);
    }

    private void SellersCommissionFocused()
    {
        SellersCommissionValue = CalculatorDataParser.RemoveSymbol(SellersCommissionValue, true);
    }

    private void SellersCommissionUnFocused()
    {
        SellersCommissionValue = CalculatorDataParser.ParseNumericValue(SellersCommissionValue, "%");
        TotalCommissionValue = CalculatorDataParser.UpdateTotalCommission(BuyersCommissionValue, SellersCommissionValue);
    }


    private void OthersCommissionFocused()
    {
        OthersCommissionValue = CalculatorDataParser.RemoveSymbol(OthersCommissionValue, true);
    }

    private void OthersCommissionUnFocused()
    {
        // Others is formatted with "$" rather than "%", and leaving this field does not recompute
        // the total.
        OthersCommissionValue = CalculatorDataParser.ParseNumericValue(OthersCommissionValue, "$");
    }


    #endregion


    /// <summary>
    /// Called with the navigation parameters when the page is reached.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // A null or empty dictionary leaves every property unchanged.
        if (query != null && query.Count > 0)
        {
            // Each key must be present or the indexer throws KeyNotFoundException. The Guid, bool
            // and double entries must also be non-null boxed values of exactly that type for the
            // unboxing casts to succeed.
            InputControls = (ObservableCollection<CalculatorControl>)query["InputControls"];
            AdditionalInputControls = (ObservableCollection<CalculatorControl>)query["AdditionalInputControls"];
            AdditionalDisplayControls = (ObservableCollection<CalculatorControl>)query["AdditionalDisplayControls"];
            SelectedCalculator = (Calculator)query["SelectedCalculator"];
            CalcCode = (string)query["CalcCode"];
            CompanyCode = (string)query["CompanyCode"];
            CompanyGuid = (Guid)query["CompanyGUID"];
            CompanyDetails = (Company)query["CompanyDetails"];
            States = (List<States>)query["States"];
            BuyersCommissionValue = (string)query["BuyersCommissionValue"];
            SellersCommissionValue = (string)query["SellersCommissionValue"];
            OthersCommissionValue = (string)query["OthersCommissionValue"];
            TotalCommissionValue = (string)query["TotalCommissionValue"];
            IsNextVisible = (bool)query["IsNextVisible"];
            BuyersAmount = (double)query["BuyersAmount"];
            SellersAmount = (double)query["SellersAmount"];
            OthersAmount = (double)query["OthersAmount"];
            // Clearing empties the dictionary, so a later call with the same dictionary fails the
            // Count check and does not overwrite values edited since.
            query.Clear();
        }
    }
}
