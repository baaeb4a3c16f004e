/*
 * View model for a .NET MAUI Shell page that shows calculator results and lets the user compare
 * sections, edit criteria, save, email, open an order from, delete or leave a quote. Shell
 * navigation passes its inputs to ApplyQueryAttributes, which copies them into bindable
 * properties. OnPageLoad then formats the response's output sections and shows the first one, or
 * shows ErrorDescription in its place, so the attributes must be applied before the page loads.
 * The commands read and clear shared state: CalculatorOutputResponse, Quotes, CloneQuotes,
 * QuoteName, IsFromInputPage and the saveQuoteStatus flag. That flag carries a save result from
 * SaveQuoteInDB to ShowMessageAlertPopup.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using PowerSnap.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;
using Renvetor.ElneLia.Mobile.Core;
using System.Text.Json;
using System.Runtime.CompilerServices;
// ReSharper disable PossibleInvalidOperationException
// ReSharper disable PossibleMultipleEnumeration

namespace PowerSnap.ViewModels;

public class CalculatorOutputPageViewModel : ViewModelBase, IQueryAttributable
{
    /// <summary>
    /// While true, leaving the page through OnPageUnLoad or the exit command first asks the user to
    /// confirm discarding the quote. Each navigation away that should skip that prompt clears this
    /// flag before it navigates.
    /// </summary>
    private bool _isFromInputPage;
    /// <summary>
    /// Written by SaveQuoteInDB and read by ShowMessageAlertPopup. It is true only after the server
    /// returned a new quote id, and only then is the success popup shown.
    /// </summary>
    private bool saveQuoteStatus;
    private string _previousPageName;
    private Quotes _quotes;
    private bool _isHeaderCalc;
    private bool _editButtonClicked;
    private bool _isQuoteCriteriaExpanded;
    private OutputFields _calculatorOutputData;
    private SectionItems _finalCalcOutputData;
    private string _salesPrice;
    private string _desNetProc;
    private string _outputFieldTitleinQuoteCard;
    private string _loanAmount;
    private string _estSalesPrice;
    private string _disclaimer;
    private string _quoteName;
    private string _calcType;
    private string _calcName;
    private ICommand _quoteCriteriaSectionExpandCommand;
    private CustomDelegateTimerCommand _goToPreviousPageCommand;
    private CustomDelegateTimerCommand _saveQuoteClickedCommand;
    private CustomDelegateCommand _editCriteriaCommand;
    private CustomDelegateTimerCommand _compareAllCommand;
    private CustomDelegateTimerCommand _viewMoreCommand;
    private ObservableCollection<ScrollableHeaderItemModel> _customScrollableHeaderList;
    private List<CommonDictionary> _commonControlDictionary;
    private List<CalculatorControl> _calculatorInputData;
    private List<CalculatorControl> _additionalCalculatorInputData;
    private CalculatorOutputResponse _calculatorOutputResponse;
    /// <summary>
    /// The input controls passed to the email and open-order flows, while CalculatorInputData is
    /// what gets stored inside a saved quote.
    /// </summary>
    private List<CalculatorControl> _calculatorInputDataOriginal;
    private ObservableCollection<CompareModel> _listOfCompareHeader;
    /// <summary>
    /// NavigateToInputPage takes the refetch-and-edit path only when this is non-null. It is
    /// cleared on exit and before the edit navigation.
    /// </summary>
    private Quotes _cloneQuotes;
    private string _errorDescription;
    private bool _businessErrorFound;

    /// <summary>
    /// Lower-cased Shell route segment computed in OnPageLoad. EditButtonTapped compares it with
    /// "inputpage" to choose between popping back and rebuilding the input page.
    /// </summary>
    public string PreviousPageName
    {
        get => _previousPageName;
        private set
        {
            // The ordinal comparison skips the change notification when the text is unchanged.
            // Every setter in this class repeats this guard with its own equality check.
            if (string.Equals(_previousPageName, value, StringComparison.Ordinal))
            {
                return;
            }
            _previousPageName = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// The quote behind this page. ApplyQueryAttributes swaps a null for an empty Quotes, so
    /// SaveButtonTapped and Delete can read QuoteId. It is set back to null on exit, after a
    /// successful save or delete, and before edit navigation.
    /// </summary>
    public Quotes Quotes
    {
        get => _quotes;
        set
        {
            if (Equals(_quotes, value))
            {
                return;
            }
            _quotes = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// True when a header list was passed in, meaning several output sections can be switched.
    /// OnPageUnLoad keeps CustomScrollableHeaderList only in that case.
    /// </summary>
    public bool IsHeaderCalc
    {
        get => _isHeaderCalc;
        set
        {
            if (_isHeaderCalc == value)
            {
                return;
            }
            _isHeaderCalc = value;
            RaisePropertyChanged();
        }
    }

    public bool IsFromInputPage
    {
        get => _isFromInputPage;
        set
        {
            if (_isFromInputPage == value)
            {
                return;
            }
            _isFromInputPage = value;
            RaisePropertyChanged();
        }
    }

    private bool EditButtonClicked
    {
        get => _editButtonClicked;
        set
        {
            if (_editButtonClicked == value)
            {
                return;
            }
            _editButtonClicked = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Starts true in the constructor and is flipped by QuoteCriteriaSectionExpandCommand.
    /// </summary>
    public bool IsQuoteCriteriaExpanded
    {
        get => _isQuoteCriteriaExpanded;
        set
        {
            if (_isQuoteCriteriaExpanded == value)
            {
                return;
            }
            _isQuoteCriteriaExpanded = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// The output section currently shown. It is replaced by HeaderItemTapped, or by an empty
    /// OutputFields when only an error is available.
    /// </summary>
    public OutputFields CalculatorOutputData
    {
        get => _calculatorOutputData;
        set
        {
            if (Equals(_calculatorOutputData, value))
            {
                return;
            }
            _calculatorOutputData = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// The item tree bound to the page for the current section. In the error case it is a single
    /// item whose DisplayName holds ErrorDescription.
    /// </summary>
    public SectionItems FinalCalcOutputData
    {
        get => _finalCalcOutputData;
        set
        {
            if (Equals(_finalCalcOutputData, value))
            {
                return;
            }
            _finalCalcOutputData = value;
            RaisePropertyChanged();
        }
    }

    public string SalesPrice
    {
        get => _salesPrice;
        set
        {
            if (string.Equals(_salesPrice, value, StringComparison.Ordinal))
            {
                return;
            }
            _salesPrice = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// When non-empty, SaveQuoteInDB stores this as the quote price under "Desired Net Proceeds"
    /// instead of SalesPrice.
    /// </summary>
    public string DesNetProc
    {
        get => _desNetProc;
        set
        {
            if (string.Equals(_desNetProc, value, StringComparison.Ordinal))
            {
                return;
            }
            _desNetProc = value;
            RaisePropertyChanged();
        }
    }

    public string OutputFieldTitleinQuoteCard
    {
        get => _outputFieldTitleinQuoteCard;
        set
        {
            if (string.Equals(_outputFieldTitleinQuoteCard, value, StringComparison.Ordinal))
            {
                return;
            }
            _outputFieldTitleinQuoteCard = value;
            RaisePropertyChanged();
        }
    }

    public string LoanAmount
    {
        get => _loanAmount;
        set
        {
            if (string.Equals(_loanAmount, value, StringComparison.Ordinal))
            {
                return;
            }
            _loanAmount = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Saved as the loan figure titled "Estimated Sales Price" in the desired-net-proceeds case.
    /// SaveQuoteInDB clears it when DesNetProc is empty, and edit navigation forwards it to the
    /// input page.
    /// </summary>
    public string EstSalesPrice
    {
        get => _estSalesPrice;
        set
        {
            if (string.Equals(_estSalesPrice, value, StringComparison.Ordinal))
            {
                return;
            }
            _estSalesPrice = value;
            RaisePropertyChanged();
        }
    }

    public string Disclaimer
    {
        get => _disclaimer;
        set
        {
            if (string.Equals(_disclaimer, value, StringComparison.Ordinal))
            {
                return;
            }
            _disclaimer = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// A non-empty value marks an already saved quote. It changes the options in the more menu and
    /// is the default name in the save popup. SaveQuoteInDB also compares it with the entered name
    /// to recognise an update of the same quote.
    /// </summary>
    public string QuoteName
    {
        get => _quoteName;
        set
        {
            if (string.Equals(_quoteName, value, StringComparison.Ordinal))
            {
                return;
            }
            _quoteName = value;
            RaisePropertyChanged();
        }
    }

    public string CalcType
    {
        get => _calcType;
        set
        {
            if (string.Equals(_calcType, value, StringComparison.Ordinal))
            {
                return;
            }
            _calcType = value;
            RaisePropertyChanged();
        }
    }

    public string CalcName
    {
        get => _calcName;
        set
        {
            if (string.Equals(_calcName, value, StringComparison.Ordinal))
            {
                return;
            }
            _calcName = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// The command parameter is a header's text, which HeaderItemTapped casts to string.
    /// </summary>
    public ICommand HeaderItemTappedCommand { get; }

    public ICommand QuoteCriteriaSectionExpandCommand
    {
        get => _quoteCriteriaSectionExpandCommand;
        set
        {
            if (Equals(_quoteCriteriaSectionExpandCommand, value))
            {
                return;
            }
            _quoteCriteriaSectionExpandCommand = value;
            RaisePropertyChanged();
        }
    }

    public CustomDelegateTimerCommand GoToPreviousPageCommand
    {
        get => _goToPreviousPageCommand;
        set
        {
            if (Equals(_goToPreviousPageCommand, value))
            {
                return;
            }

            _goToPreviousPageCommand = value;
            RaisePropertyChanged();
        }
    }

    public CustomDelegateTimerCommand SaveQuoteClickedCommand
    {
        get => _saveQuoteClickedCommand;
        set
        {
            if (Equals(_saveQuoteClickedCommand, value))
            {
                return;
            }

            _saveQuoteClickedCommand = value;
            RaisePropertyChanged();
        }
    }

    public CustomDelegateCommand EditCriteriaCommand
    {
        get => _editCriteriaCommand;
        set
        {
            if (Equals(_editCriteriaCommand, value))
            {
                return;
            }

            _editCriteriaCommand = value;
            RaisePropertyChanged();
        }
    }

    public CustomDelegateTimerCommand CompareAllCommand
    {
        get => _compareAllCommand;
        set
        {
            if (Equals(_compareAllCommand, value))
            {
                return;
            }

            _compareAllCommand = value;
            RaisePropertyChanged();
        }
    }

    public CustomDelegateTimerCommand ViewMoreCommand
    {
        get => _viewMoreCommand;
        set
        {
            if (Equals(_viewMoreCommand, value))
            {
                return;
            }

            _viewMoreCommand = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Toggles IsExpanded on the tapped output section item.
    /// </summary>
    public CustomDelegateTimerCommand<SectionItems> OutputHeaderTapCommand { get; }

    /// <summary>
    /// Each item's Index points into CalculatorOutputResponse.OutputData, and HeaderItemTapped uses
    /// that to switch sections.
    /// </summary>
    public ObservableCollection<ScrollableHeaderItemModel> CustomScrollableHeaderList
    {
        get => _customScrollableHeaderList;
        set
        {
            if (Equals(_customScrollableHeaderList, value))
            {
                return;
            }
            _customScrollableHeaderList = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Key/value pairs of the user's inputs. Saving and opening an order look up the
    /// "PropertyAddress" key. When an edit rebuilds the input page, each entry's Value becomes a
    /// control's DefaultValue and IsMandatory becomes its visibility.
    /// </summary>
    public List<CommonDictionary> CommonControlDictionary
    {
        get => _commonControlDictionary;
        set
        {
            if (Equals(_commonControlDictionary, value))
            {
                return;
            }
            _commonControlDictionary = value;
            RaisePropertyChanged();
        }
    }

    public List<CalculatorControl> CalculatorInputData
    {
        get => _calculatorInputData;
        set
        {
            if (Equals(_calculatorInputData, value))
            {
                return;
            }
            _calculatorInputData = value;
            RaisePropertyChanged();
        }
    }

    public List<CalculatorControl> AdditionalCalculatorInputData
    {
        get => _additionalCalculatorInputData;
        set
        {
            if (Equals(_additionalCalculatorInputData, value))
            {
                return;
            }
            _additionalCalculatorInputData = value;
            RaisePropertyChanged();
        }
    }

    public CalculatorOutputResponse CalculatorOutputResponse
    {
        get => _calculatorOutputResponse;
        set
        {
            if (Equals(_calculatorOutputResponse, value))
            {
                return;
            }
            _calculatorOutputResponse = value;
            RaisePropertyChanged();
        }
    }
    public List<CalculatorControl> CalculatorInputDataOriginal
    {
        get => _calculatorInputDataOriginal;
        set
        {
            if (Equals(_calculatorInputDataOriginal, value))
            {
                return;
            }
            _calculatorInputDataOriginal = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<CompareModel> ListOfCompareHeader
    {
        get => _listOfCompareHeader;
        set
        {
            if (Equals(_listOfCompareHeader, value))
            {
                return;
            }
            _listOfCompareHeader = value;
            RaisePropertyChanged();
        }
    }

    public Quotes CloneQuotes
    {
        get => _cloneQuotes;
        set
        {
            if (Equals(_cloneQuotes, value))
            {
                return;
            }
            _cloneQuotes = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Text of the calculation error received through navigation. It is shown when the response has
    /// no output sections, and it is passed on to the email and order flows.
    /// </summary>
    public string ErrorDescription
    {
        get => _errorDescription;
        set
        {
            if (string.Equals(_errorDescription, value, StringComparison.Ordinal))
            {
                return;
            }
            _errorDescription = value;
            RaisePropertyChanged();
        }
    }

    public bool BusinessErrorFound
    {
        get => _businessErrorFound;
        set
        {
            if (_businessErrorFound == value)
            {
                return;
            }
            _businessErrorFound = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Every can-execute predicate returns true, so each command is always enabled. Edit criteria
    /// is the only action wrapped in CustomDelegateCommand instead of the timer variant.
    /// </summary>
    public CalculatorOutputPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
    {
        IsQuoteCriteriaExpanded = true;
        OutputHeaderTapCommand = new CustomDelegateTimerCommand<SectionItems>(HeaderTapped, item =>
        {
            return true;
        });
        ViewMoreCommand = new CustomDelegateTimerCommand(ShowMoreOptions, () =>
        {
            return true;
        });
        CompareAllCommand = new CustomDelegateTimerCommand(CompareAllCommandAction, () =>
        {
            return true;
        });
        EditCriteriaCommand = new CustomDelegateCommand(async () =>
        {
            await EditButtonTapped();
        },() =>
        {
            return true;
        });
        GoToPreviousPageCommand = new CustomDelegateTimerCommand(ExitButtonTapped, () =>
        {
            return true;
        });
        SaveQuoteClickedCommand = new CustomDelegateTimerCommand(SaveButtonTapped, () =>
        {
            return true;
        });
        HeaderItemTappedCommand = new Command(HeaderItemTapped, item =>
        {
            return true;
        });
        QuoteCriteriaSectionExpandCommand = new Command(QuoteCriteriaSectionExpandAction);
    }

    /// <summary>
    /// Runs when the page is unloaded. When the current Shell location contains neither
    /// "emailquotepage" nor "startorderpage" (ignoring case) and the quote still came from the
    /// input page, ExitButtonTapped asks for confirmation and returns to root. ExitButtonTapped
    /// clears IsFromInputPage before it navigates, so this check does not fire again for that
    /// navigation.
    /// </summary>
    public async void OnPageUnLoad()
    {
        if (!IsHeaderCalc)
        {
            CustomScrollableHeaderList = null;
        }

        if (!Shell.Current.CurrentState.Location.OriginalString.Contains("emailquotepage", StringComparison.CurrentCultureIgnoreCase) && !Shell.Current.CurrentState.Location.OriginalString.Contains("startorderpage", StringComparison.CurrentCultureIgnoreCase) && IsFromInputPage)
        {
            await ExitButtonTapped();
        }
    }

    public async void OnPageLoad(string sender)
    {
        try
        {
            // Appending sender and taking the second-to-last element yields the last route
            // segment. For example "//main/inputpage" splits into "", "", "main", "inputpage";
            // appending "CalculatorOutputPage" makes [^2] equal "inputpage".
            var previousPage = Shell.Current.CurrentState.Location?.OriginalString?.Split('/');
            PreviousPageName = previousPage.Append(sender).ToArray()[^2].ToLower();
            AppLogger.SetScreenAndClassName("CalculatorOutput Screen",CompanyDetails.CompanyName);
            // With output sections present, values are formatted and the first section is shown.
            // Otherwise a non-empty ErrorDescription becomes a placeholder item. When neither
            // applies, the displayed data is left as it was.
            if (CalculatorOutputResponse?.OutputData?.Count > 0)
            {
                AssignSymbol(CalculatorOutputResponse.OutputData);
                Disclaimer = CalculatorOutputResponse.Disclaimer;
                CalculatorOutputData = CalculatorOutputResponse.OutputData.FirstOrDefault();
                FinalCalcOutputData = CalculatorOutputData!.SectionItems;
                BusinessErrorFound = false;
            }
            else if(!string.IsNullOrEmpty(ErrorDescription))
            {
                CalculatorOutputData = new OutputFields();
                FinalCalcOutputData = new SectionItems{DisplayName = ErrorDescription};
                BusinessErrorFound = true;
            }

            // The rating popup is attempted after either branch and also when neither branch ran.
            await ShowAppRatingPopup("Show App Rating Popup From CalculatorPage");
        }
        catch(Exception ex)
        {
            HandleUIError(ex);
        }
    }

    /// <summary>
    /// Formats DisplayValue with "$" on three levels: the section root, its sub-items and their
    /// sub-items. Null SubItems lists are treated as empty. Each section's SectionItems must be
    /// non-null.
    /// </summary>
    private static void AssignSymbol(List<OutputFields> outputFields)
    {
        outputFields.ForEach(outputField =>
        {
            outputField.SectionItems.DisplayValue = CalculatorDataParser.ParseNumericValue(outputField.SectionItems.DisplayValue, "$");

            foreach (var section in outputField.SectionItems.SubItems ?? new List<SectionItems>())
            {
                section.DisplayValue = CalculatorDataParser.ParseNumericValue(section.DisplayValue, "$");

                foreach (var calcSubItem in section.SubItems ?? new List<SectionItems>())
                {
                    calcSubItem.DisplayValue = CalculatorDataParser.ParseNumericValue(calcSubItem.DisplayValue, "$");

                    // Marking compares FieldName rather than position. With sub-items A, B, C only
                    // C is flagged, but if A and C share a FieldName both are flagged.
                    var lastSectionSubItem = section.SubItems[^1];
                    if (lastSectionSubItem.FieldName == calcSubItem.FieldName)
                    {
                        calcSubItem.IsLastItemInList = true;
                    }
                }
            }
        });
    }

    private void QuoteCriteriaSectionExpandAction()
    {
        IsQuoteCriteriaExpanded = !IsQuoteCriteriaExpanded;
    }

    /// <summary>
    /// The comparison list is built synchronously before navigating, and the compare page receives
    /// it together with CompanyDetails. The spinner is hidden only after the navigation task
    /// completes.
    /// </summary>
    private async Task CompareAllCommandAction()
    {
        AppSpinner.ShowLoading(false);
        GetComparisonData();
        var navigationParameter = new Dictionary<string, object>()
        {
            ["CompanyDetails"] = CompanyDetails,
            ["ListOfCompareHeader"] = ListOfCompareHeader
        };

        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await AppNavigationService.NavigateToAsync("CompareCalculatorOutputPage", navigationParameter,true);

        });

        AppSpinner.HideLoading();
    }

    /// <summary>
    /// Builds one row per distinct sub-item DisplayName across all sections, in first-seen order.
    /// Sections are visited in order, so later sections add only names not yet seen. A sub-item
    /// with a null or empty SubItems list never yields a row, because the k loop does not run.
    /// Example: two sections, each with "Fees" holding two children and "Taxes" holding none, give
    /// one row "Fees" with AutomationId "0".
    /// </summary>
    private void GetComparisonData()
    {
        ListOfCompareHeader = new ObservableCollection<CompareModel>();
        var automationId = 0;
        for (var i = 0; i < CalculatorOutputResponse.OutputData.Count; i++)
        {
            for (var j = 0; j < (CalculatorOutputResponse.OutputData[i].SectionItems.SubItems?.Count ?? 0); j++)
            {
                for (var k = 0; k < (CalculatorOutputResponse.OutputData[i].SectionItems.SubItems[j].SubItems?.Count ?? 0); k++)
                {
                    // The name is checked against rows already added. This stops a sub-item
                    // present in several sections from being listed once per section.
                    var isContains =
                        ListOfCompareHeader.Any(x => x.ItemName == CalculatorOutputResponse.OutputData[i].SectionItems.SubItems[j].DisplayName);
                    if (!isContains)
                    {
                        var compareModel = new CompareModel
                        {
                            SubHeaders = new List<SubHeaderMapping>()
                        };


                        // The k loop only looks for the first non-null child. Once a row is built
                        // from it, break ends the k loop so the same sub-item is not added again.
                        if (CalculatorOutputResponse.OutputData[i].SectionItems.SubItems[j].SubItems[k] != null)
                        {
                            compareModel = PrepareCompareModelValue(compareModel, automationId, i, j);

                            automationId++;
                            ListOfCompareHeader.Add(compareModel);
                            break;
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Fills a row from sub-item j of section i. It reads SubItems[j] and SubItems[j].SubItems[k]
    /// by position in every section, so all sections must list the same sub-items in the same
    /// order. A shorter section makes the indexing throw. Example: three sections and a row with
    /// two children give three Values and two SubHeaders, each holding three values, with the third
    /// one flagged as last.
    /// </summary>
    private CompareModel PrepareCompareModelValue(CompareModel compareModel, int automationCount, int i, int j)
    {
        compareModel.ItemName = CalculatorOutputResponse.OutputData[i].SectionItems.SubItems[j].DisplayName;

        // A model built by GetComparisonData always arrives with Values null, so this branch
        // always runs there.
        if (compareModel.Values == null || compareModel.Values.Count == 0)
        {
            compareModel.Values = new List<HeaderValueMapping>();

            for (var k = 0; k < CalculatorOutputResponse.OutputData.Count; k++)
            {
                var headerValueMapping = new HeaderValueMapping
                {
                    HeaderLabel = CalculatorOutputResponse.OutputData[k].SectionHeader,
                    HeaderValue = CalculatorOutputResponse.OutputData[k].SectionItems.SubItems[j].DisplayValue
                };

                compareModel.Values.Add(headerValueMapping);
            }

            compareModel.Values[^1].IsLastItemInList = true;
        }

        // Index records the section where the row was first found. AutomationIds restart at zero
        // for the sub-headers of each row.
        compareModel.Index = i;
        compareModel.AutomationId = automationCount.ToString();
        int subAutomationCount = 0;

        for (var k = 0; k < CalculatorOutputResponse.OutputData[i].SectionItems.SubItems[j].SubItems.Count; k++)
        {
            var subHeaderMapping = new SubHeaderMapping
            {
                Title = CalculatorOutputResponse.OutputData[i].SectionItems.SubItems[j].SubItems[k].DisplayName,
                SubHeaderValueMappingList = new List<SubHeaderValueMapping>(),
                IsSubHeadingExpanded = false,
                AutomationId = subAutomationCount.ToString(),
            };

            subAutomationCount++;
            for (var r = 0; r < CalculatorOutputResponse.OutputData.Count; r++)
            {
                var subHeaderValueMapping = new SubHeaderValueMapping
                {
                    SubHeaderLabel = CalculatorOutputResponse.OutputData[r].SectionHeader,
                    SubHeaderValue = CalculatorOutputResponse.OutputData[r].SectionItems.SubItems[j].SubItems[k].DisplayValue
                };

                subHeaderMapping.SubHeaderValueMappingList.Add(subHeaderValueMapping);
            }

            subHeaderMapping.SubHeaderValueMappingList[^1].IsLastItemInList = true;
            compareModel.SubHeaders.Add(subHeaderMapping);
        }

        return compareModel;
    }

    /// <summary>
    /// IsFromInputPage is cleared first so the unload caused by leaving this page does not show the
    /// exit confirmation. If the page was reached from the input page, it is simply popped;
    /// otherwise the input page is rebuilt from the saved quote.
    /// </summary>
    private async Task EditButtonTapped()
    {
        IsFromInputPage = false;
        EditButtonClicked = true;
        if (PreviousPageName == "inputpage")
        {
            AppSpinner.ShowLoading(false);
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await AppNavigationService.PopAsync("CalculatorOutputPage");
                AppSpinner.HideLoading();
            });
        }
        else
        {
            await NavigateToInputPage();
        }
    }

    /// <summary>
    /// Only quotes that came straight from the input page ask for confirmation. Any response other
    /// than "Cancel" proceeds. After returning to root, the name and both quote references are
    /// cleared so the next visit starts fresh.
    /// </summary>
    private async Task ExitButtonTapped()
    {
        if (IsFromInputPage)
        {
            var responseYesNo = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Exit Quote?",
                "This quote will not be saved.", "Exit", "Cancel");

            if (responseYesNo.Equals("Cancel"))
            {
                return;
            }
        }

        IsFromInputPage = false;
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () => 
            await AppNavigationService.GoToRootAsync(true));
        QuoteName = string.Empty;
        Quotes = null;
        CloneQuotes = null;
    }

    /// <summary>
    /// Builds a Quotes record from the current inputs, serialises it to JSON in a single
    /// SaveQuoteItem and sends it with the user's company and device details. It returns true only
    /// when the server answers "Overwrite" for an existing quote id whose name is unchanged, which
    /// tells the caller to ask about overwriting. Every other outcome returns false, and
    /// saveQuoteStatus tells the outcomes apart.
    /// </summary>
    private async Task<bool> SaveQuoteInDB(string desNetProc, string editedValue, string salesPrice, string loanAmount,
        string propAddress, string estimatedSalesPrice, bool overwriteQuote, string savedQuoteId)
    {
        var quotes = new Quotes
        {
            QuoteId = savedQuoteId,
            UserInputControls = CalculatorInputData,
            UserInputDictionary = CommonControlDictionary,
            TitleCompany = CompanyDetails.CompanyName,
            TitleCompanyCode = CompanyCode,
            Price = salesPrice,
            LoanAmount = loanAmount,
            LoanTitle = "Loan Amount",
            PriceTitle = "Sales Price",
            CalcType = CalcType,
            CalcName = CalcName,
            QuoteName = editedValue,
            ModifiedTime = DateTime.Now,
            AdditionalUserInputControls = AdditionalCalculatorInputData,
            PropertyAddress = propAddress
        };
        // An empty DesNetProc keeps the sales-price titles. Otherwise the price and loan fields
        // and their titles are swapped to desired net proceeds and estimated sales price.
        if (string.IsNullOrEmpty(desNetProc))
        {
            EstSalesPrice = string.Empty;
        }
        else
        {
            quotes.Price = desNetProc;
            quotes.PriceTitle = "Desired Net Proceeds";
            quotes.LoanAmount = estimatedSalesPrice;
            quotes.LoanTitle = "Estimated Sales Price";
        }

        var saveQuoteItems = new List<SaveQuoteItem>
        {
            new() {QuoteId = quotes.QuoteId, QuoteName = editedValue, CalcType = CalcType, QuoteJson = JsonSerializer.Serialize(quotes)}
        };

        var saveQuoteDbResponse = await _services.QuoteService.SaveUpdateQuote(_services.AppCache.State.UserInfo.CompanyGUID, _services.AppCache.State.UserInfo.CompanyCode, App.DeviceType, App.DeviceDensity, _services.AppCache.State.UserInfo.UserCode, _services.AppCache.State.UserInfo.UserId, saveQuoteItems, overwriteQuote);
        
        //the below scenario is for edit/update quote
        if (saveQuoteDbResponse.Status.Equals(ServiceStatus.Successful) && saveQuoteDbResponse.Data.Status.Equals("Overwrite"))
        {
            // Same saved id and same name means the user is updating this quote, so the caller is
            // asked to confirm the overwrite. A different name that already exists gets the popup
            // below, and saveQuoteStatus stays false.
            if (!string.IsNullOrEmpty(savedQuoteId) && editedValue == QuoteName)
                return true;

            saveQuoteStatus = false;
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => 
                await AppPopupInputService.ShowMessageOkAlertPopup("Save Quote", "This name has already been assigned to a past quote. Please enter a new one.", "OK"));
            return false;
        }
        // A returned QuoteId counts as a completed save. It returns false so SaveQuote goes on to
        // the success popup.
        if (saveQuoteDbResponse.Status.Equals(ServiceStatus.Successful) && saveQuoteDbResponse.Data.QuoteId != null)
        {
            saveQuoteStatus = true;
            return false;
        }

        saveQuoteStatus = false;
        AppErrorService.AddError(saveQuoteDbResponse.ErrorMessage);
        await AppErrorService.ProcessErrors();
        return false;
    }
    
    /// <summary>
    /// Does nothing unless the last save succeeded. After a one-second delay it shows the success
    /// message. Only an "OK" response clears IsFromInputPage and returns to root, but the name and
    /// quote are cleared in either case.
    /// </summary>
    private async Task ShowMessageAlertPopup()
    {
        if (saveQuoteStatus)
        {
            string responseYesNo = string.Empty;
            await Task.Delay(1000);
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => 
                responseYesNo=await AppPopupInputService.ShowMessageOkAlertPopup("Save Quote", "Your quote has been successfully saved", "OK"));

            if (responseYesNo.Equals("OK"))
            {
                IsFromInputPage = false;
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () => 
                    await AppNavigationService.GoToRootAsync(true));
            }

            QuoteName = string.Empty;
            Quotes = null;
        }
    }

    /// <summary>
    /// Runs the save dialog loop. Each pass asks for a name, prefilled with the saved name or else
    /// the property address; an empty response ends the loop. A name that differs from the saved
    /// one drops savedQuoteID so the quote is stored as new. When the server asks about
    /// overwriting, a second popup decides. Confirming saves again with overwrite set, and
    /// declining starts another pass.
    /// </summary>
    private async Task SaveButtonTapped()
    {
        try
        {
            string salesPrice = SalesPrice;
            string desNetProc = DesNetProc;
            string loanAmount = LoanAmount;
            string estimatedSalesPrice = EstSalesPrice;
            // The limit popup is flagged only when the count exactly equals the maximum.
            bool maxQuotesReached = App.TotalQuoteCount == App.MaxLimitCount;
            string propAddress = CommonControlDictionary.Find(x => x.Key.Equals("PropertyAddress"))?.Value;
            var editedValue = string.Empty;
            var savedQuoteName = QuoteName;
            var isOverWrite = false;
            var savedQuoteID = Quotes.QuoteId;
            // Passed to the overwrite popup to say whether this quote already had a name.
            var isQuoteNameExist = !string.IsNullOrEmpty(savedQuoteName) ?

                true : false;

            // The loop repeats only after an overwrite prompt was declined. Every other path ends
            // in a break.
            while ((string.IsNullOrEmpty(editedValue) || editedValue != savedQuoteName) || isOverWrite)
            {
                if (!string.IsNullOrEmpty(propAddress))
                {
                    string response = await AppPopupInputService.SaveQuoteAlertPopup(maxQuotesReached, savedQuoteName ?? propAddress, false);
                    editedValue = response;
                }
                else
                {                    
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        editedValue = await AppPopupInputService.SaveQuoteAlertPopup(maxQuotesReached, savedQuoteName, false));
                }
                if (string.IsNullOrEmpty(editedValue))
                    break;

                if (editedValue != savedQuoteName && !string.IsNullOrEmpty(savedQuoteID))
                {
                    savedQuoteID = null;
                }

                // Example: a saved quote named "Main St" is saved again as "Main St". The server
                // answers "Overwrite", the id is present and the name matches, so this returns
                // true and the overwrite popup follows.
                isOverWrite = await SaveQuote(editedValue, desNetProc, salesPrice, loanAmount, propAddress, estimatedSalesPrice, savedQuoteID);
                if (!isOverWrite)
                    break;
                var overwriteResponse = await AppPopupInputService.SaveQuoteAlertPopup(false, savedQuoteName, isQuoteNameExist);
                if (!string.IsNullOrEmpty(overwriteResponse))
                {
                    await SaveQuote(editedValue, desNetProc, salesPrice, loanAmount, propAddress, estimatedSalesPrice, savedQuoteID, true);
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            HandleUIError(ex);
        }
    }

    /// <summary>
    /// An empty name returns false without contacting the server. The spinner covers only the
    /// database call. A pending overwrite returns true before any success popup, and otherwise
    /// ShowMessageAlertPopup decides from saveQuoteStatus whether to show one.
    /// </summary>
    public async Task<bool> SaveQuote(string editedValue, string desNetProc, string salesPrice, string loanAmount,
        string propAddress, string estimatedSalesPrice, string savedQuoteId, bool overwriteQuote = false)
    {
        if (!string.IsNullOrEmpty(editedValue))
        {
            AppSpinner.ShowLoading(false);
            var isOverWrite = await SaveQuoteInDB(desNetProc, editedValue, salesPrice, loanAmount, propAddress, estimatedSalesPrice, overwriteQuote, savedQuoteId);
            AppSpinner.HideLoading();
            if (isOverWrite)
                return true;
            await ShowMessageAlertPopup();
        }
        return false;
    }

    /// <summary>
    /// Deselects every header and selects the one whose text equals the parameter, then shows the
    /// output section at that item's Index. If several headers share the text, the last match
    /// decides what is displayed.
    /// </summary>
    private void HeaderItemTapped(object sender)
    {
        AppSpinner.ShowLoading(false);
        foreach (var item in CustomScrollableHeaderList)
        {
            item.IsSelected = false;
            if (((string)sender).Equals(item.Header))
            {
                item.IsSelected = true;
                CalculatorOutputData = CalculatorOutputResponse.OutputData[item.Index];
                FinalCalcOutputData = CalculatorOutputData.SectionItems;
            }
        }

        AppSpinner.HideLoading();
    }

    /// <summary>
    /// The menu contents depend on whether the quote has a name. A "Close" string ends here. Any
    /// result that is not an Item becomes null, which matches no option in UserSelectedOption, so
    /// that call only hides the spinner.
    /// </summary>
    private async Task ShowMoreOptions()
    {
        var moreList = PopUpHelper.GetCalcOutpageHeaderMoreMenuOptionList(!string.IsNullOrEmpty(QuoteName));
        var selectedOption = new object();
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            selectedOption = await AppPopupInputService.ShowInputSelectionPopup(string.Empty, moreList) );

        if(selectedOption is string)
        {
            switch((string)selectedOption)
            {
                case "Close":
                    {
                        return;
                    }
            }
        }
        var result = selectedOption as Item;
        await UserSelectedOption(result?.Text);
    }

    /// <summary>
    /// Handles the chosen menu option. The "showInLeFormat" control's default value, or "No" when
    /// absent, is forwarded to both the email and the order flows.
    /// </summary>
    private async Task UserSelectedOption(string selectedOption)
    {
        try
        {
            AppSpinner.ShowLoading(false);
            var result = CalculatorInputData.Find(x => x.ControlId == "showInLeFormat")?.DefaultValue ?? "No";
            switch (selectedOption)
            {
                case "Email":
                    {
                        // The email page gets the original inputs, an empty quote name, the raw
                        // output response and the error text wrapped as a ResponseInfo.
                        var navigationParameter = new Dictionary<string, object>()
                        {
                            ["CalculatorInputData"] = CalculatorInputDataOriginal,
                            ["CalculatorType"] = CalcType,
                            ["CompanyCode"] = CompanyCode,
                            ["CompanyGUID"] = CompanyGuid,
                            ["CompanyDetails"] = CompanyDetails,
                            ["ShowInLeFormatDefaultValue"] = result,
                            ["QuoteName"] = string.Empty,
                            ["AdditionalControls"] = AdditionalCalculatorInputData,
                            ["CalcName"] = CalcName,
                            ["CalculatorOutputRawData"] = CalculatorOutputResponse,
                            ["CalculatorOutputErrorRawData"] = new ResponseInfo<Error>() { Message = new ResponseMessage<Error>() { Error = new Error() { ErrorDescription = ErrorDescription}}}

                        };
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                            await AppNavigationService.NavigateToAsync("EmailQuotePage", navigationParameter,true));
                        break;
                    }
                case "Open Order":
                    {
                        var propAddress = CommonControlDictionary.Find(x => x.Key.Equals("PropertyAddress"))?.Value;
                        // The order flow takes its inputs from these static App properties rather
                        // than from navigation parameters, so they are set before the message is
                        // sent.
                        App.AdditionalUserInputControls = AdditionalCalculatorInputData;
                        App.CalculatorInputData = CalculatorInputDataOriginal;
                        App.CalculatorName = CalcName;
                        App.CompanyCode = CompanyCode;
                        App.CompanyGUID = CompanyGuid;
                        App.CalculatorCode = CalcType;
                        App.PropertyAddress = propAddress;
                        App.IsQuoteChatFlow = true;
                        App.IsMutipleState = false;
                        var stateCalcControl = CalculatorInputDataOriginal.Find(id => id.ControlId == "State");
                        App.CalculatorState = stateCalcControl?.DefaultValue;

                        // The list is sent in this fixed order: output response, wrapped error,
                        // show-in-LE value. It goes to recipients registered on the
                        // "QuotesChatBot" channel.
                        var outputValues = new List<object>
                        {
                            CalculatorOutputResponse,
                            new ResponseInfo<Error>{ Message = new ResponseMessage<Error>() { Error = new Error() { ErrorDescription = ErrorDescription} } },
                            result
                        };
                        WeakReferenceMessenger.Default.Send(outputValues,"QuotesChatBot");

                        break;
                    }
                case "Delete":
                    {
                        var responseYesNo = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Delete Quote?",
                            "This quote will be permanently deleted from your dashboard.", "Delete", "Cancel",true);

                        // The spinner is hidden on both paths, and before the delete call, so it
                        // does not show while waiting for the server.
                        if (responseYesNo.Equals("Cancel"))
                        {
                            AppSpinner.HideLoading();
                            return;
                        }

                        AppSpinner.HideLoading();
                        var response = await _services.QuoteService.DeleteQuote(Quotes.QuoteId);
                        // Deletion counts as done only when the service call succeeds and the
                        // payload status is "Success". Otherwise the error is queued and
                        // processed.
                        if (response.Status.Equals(ServiceStatus.Successful) && response.Data.Status == "Success")
                        {
                            Quotes = null;
                            IsFromInputPage = false;
                            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => 
                                await AppNavigationService.GoToRootAsync(true));
                            break;
                        }

                        AppErrorService.AddError(response.ErrorMessage);
                        await AppErrorService.ProcessErrors();
                        break;
                    }
            }
            AppSpinner.HideLoading();
            await AppErrorService.ProcessErrors();
        }
        catch(Exception ex)
        {
            HandleUIError(ex);
        }

    }

    /// <summary>
    /// Returns a completed task so a synchronous toggle fits the timer command's Task-based
    /// signature. A null parameter is ignored.
    /// </summary>
    private Task HeaderTapped(SectionItems sender)
    {
        if (sender == null)
        {
            return Task.CompletedTask;
        }

        sender.IsExpanded = !sender.IsExpanded;

        return Task.CompletedTask;
    }

    private async Task NavigateToInputPage()
    {
        // The edit flow rebuilds the input page only when the global quote list contains this
        // quote's id and a clone exists. Otherwise it just navigates back.
        if (App.QuotesList != null && App.QuotesList.Exists(x => x.QuoteId == Quotes.QuoteId) && CloneQuotes != null)
        {
            try
            {
                AppSpinner.ShowLoading(false);
                // Fetches the current calculator definition. Item1 holds the input controls, Item2
                // the additional controls and Item3 the states.
                var response = await _services.CalculatorService.GetCalculatorDetails(CompanyGuid, CompanyCode,
                    Quotes.CalcType, App.DeviceDensity, App.DeviceType,
                    _services.AppCache.State.UserInfo.UserCode, _services.AppCache.State.UserInfo.UserId);

                if (response.Status == ServiceStatus.Successful)
                {
                    // The dictionary is built before Quotes is cleared, so "EditingQuote" and
                    // "QuoteName" still carry the quote being edited.
                    var navigationParameter = new Dictionary<string, object>()
                    {
                        ["InputControls"] = new ObservableCollection<CalculatorControl>(AssignControlandDefaultValues(response.Data.Item1, Quotes.UserInputControls,Quotes.UserInputDictionary)),
                        ["AdditionalInputControls"] = new ObservableCollection<CalculatorControl>(AssignControlandDefaultValues(response.Data.Item2, Quotes.AdditionalUserInputControls,Quotes.UserInputDictionary)),
                        ["IsOptionalInfoVisible"] = true,
                        ["States"] = response.Data.Item3,
                        ["CompanyCode"] = CompanyCode,
                        ["CompanyGUID"] = CompanyGuid,
                        ["CompanyDetails"] = CompanyDetails,
                        ["EstSalesPrice"] = EstSalesPrice,
                        ["SelectedCalculator"] = new Calculator(){CalculatorCode = CalcType, CalculatorName =CalcName},
                        ["CalcCode"] = CalcType,
                        ["QuoteName"] = Quotes.QuoteName,
                        ["EditingQuote"] = Quotes,
                        ["IsEdit"] = true,
                        ["CloneQuotes"] = null,
                        ["quotes"] = null
                    };
                    CloneQuotes = null;
                    Quotes = null;
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        await AppNavigationService.NavigateToAsync("InputPage", navigationParameter, true));
                }
                else
                {
                    // On failure the error is queued with StayOnPage and the user remains here.
                    AppErrorService.AddError(response.ErrorMessage, ViewModelError.ErrorAction.StayOnPage);
                    await AppErrorService.ProcessErrors();
                }

                AppSpinner.HideLoading();
                await AppErrorService.ProcessErrors();
            }
            catch (Exception ex)
            {
                HandleUIError(ex);
            }
        }
        else
        {
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => 
                await AppNavigationService.GoBackAsync(true));
        }
    }

    /// <summary>
    /// Updates the server's control list in place with the saved quote's data and returns that same
    /// list. For each control, presentation fields are copied from every saved control with the
    /// same ControlId, so the last match wins. Then the dictionary entry with that key sets
    /// visibility and default value. Controls missing from the saved data keep the server's values.
    /// </summary>
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    private static List<CalculatorControl> AssignControlandDefaultValues(List<CalculatorControl> respCalcControls, List<CalculatorControl> cacheCalcControls, List<CommonDictionary> cacheCalcDict)
    {
        respCalcControls.ForEach(respControl =>
        {
            cacheCalcControls.ForEach(cacheControl =>
            {
                if (respControl.ControlId != cacheControl.ControlId)
                {
                    return;
                }
                respControl.Title = cacheControl.Title;
                respControl.ControlValues = cacheControl.ControlValues;
                respControl.SelectedIndex = cacheControl.SelectedIndex;
                respControl.Symbol = cacheControl.Symbol;
                respControl.NewTitle = cacheControl.NewTitle;
                respControl.DisplayTitle = cacheControl.DisplayTitle;
                respControl.IsNestedControlVisible = cacheControl.IsNestedControlVisible;
                respControl.IsPickerLabelVisible = cacheControl.IsPickerLabelVisible;
            });
            cacheCalcDict.ForEach(cacheDic =>
            {
                if (respControl.ControlId != cacheDic.Key)
                {
                    return;
                }
                respControl.IsVisible = cacheDic.IsMandatory;
                respControl.DefaultValue = cacheDic.Value;

                // Entry values are reformatted with the control's own symbol. A Switch is enabled
                // when its value equals "yes" ignoring case, so "Yes" turns it on and "No" turns
                // it off.
                switch (respControl.UiType)
                {
                    case CalculatorControlEnums.Entry:
                        {
                            respControl.DefaultValue = CalculatorDataParser.ParseNumericValue(respControl.DefaultValue, respControl.Symbol);
                            break;
                        }
                    case CalculatorControlEnums.Switch:
                        {
                            respControl.IsSwitchEnabled = respControl.DefaultValue.Equals("yes",StringComparison.CurrentCultureIgnoreCase);
                            break;
                        }
                }
            });
        });

        return respCalcControls;
    }

    /// <summary>
    /// Every key is read with the indexer and cast directly, so all of them must be present with
    /// matching types. One missing key or wrong type throws, goes to HandleUIError and leaves the
    /// later properties unassigned.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            if (query != null && query.Count > 0)
            {
                CalculatorInputData = (List<CalculatorControl>)query["CalculatorInputData"];
                CalculatorInputDataOriginal = (List<CalculatorControl>)query["CalculatorInputDataOriginal"];
                AdditionalCalculatorInputData = (List<CalculatorControl>)query["AdditionalCalculatorInputData"];
                CustomScrollableHeaderList = (ObservableCollection<ScrollableHeaderItemModel>)query["Headers"];
                DesNetProc = (string)query["DesNetProc"];
                SalesPrice = (string)query["SalesPrice"];
                LoanAmount = (string)query["LoanAmount"];
                CalculatorOutputResponse = (CalculatorOutputResponse)query["CalculatorOutputResponse"];
                EstSalesPrice = (string)query["EstSalesPrice"];
                OutputFieldTitleinQuoteCard = (string)query["OutputFieldTitleinQuoteCard"];
                CompanyCode = (string)query["CompanyCode"];
                CompanyGuid = (Guid)query["CompanyGUID"];
                CompanyDetails = (Company)query["CompanyDetails"];
                CalcType = (string)query["CalcType"];
                CalcName = (string)query["CalcName"];
                // Depends on Headers having been assigned just above.
                IsHeaderCalc = CustomScrollableHeaderList != null;
                IsFromInputPage = (bool)query["IsFromInputPage"];
                CommonControlDictionary = (List<CommonDictionary>)query["CommonControlDictionary"];
                QuoteName = (string)query["QuoteName"];
                // A null quote becomes an empty Quotes, so QuoteId can be read later without a
                // null check.
                Quotes = (Quotes)query["quotes"] ?? new Quotes();
                CloneQuotes = (Quotes)query["CloneQuotes"];
                ErrorDescription = (string)query["ErrorDescription"];
                // Clearing the dictionary makes a later call with the same dictionary fail the
                // Count guard, so it does not reassign the properties.
                query.Clear();
            }
        }
        catch (Exception ex)
        {
            HandleUIError(ex);
        }
    }
}
