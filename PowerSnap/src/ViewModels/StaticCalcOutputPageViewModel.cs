/*
 * Shows a static calculator's results page: the inputs, the output fields and the calculator name,
 * all delivered through navigation parameters. A command toggles the quote-criteria section, which
 * starts out expanded. The edit command goes back one page, while GoToPreviousPageCommand returns
 * to the navigation root. Both navigations run on the main thread.
 */
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.ViewModels;

using System.Windows.Input;
using Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;

/// <summary>
/// Static Calculator Output viewmodel
/// </summary>
public class StaticCalcOutputPageViewModel : ViewModelBase, IQueryAttributable
{
    #region Private Fields
    /// <summary>
    /// Starts as true because the constructor sets it, so the criteria section opens expanded.
    /// </summary>
    private bool _isQuoteCriteriaExpanded;
    private ICommand _quoteCriteriaSectionExpandCommand;

    private ICommand _editCriteriaCommand;
    private List<CalculatorControl> _calculatorInputData;
    private OutputFields _calculatorOutputData;
    private string _calculatorName;
    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets a value indicating whether isQuoteCriteriaExpanded
    /// </summary>
    public bool IsQuoteCriteriaExpanded
    {
        get => _isQuoteCriteriaExpanded;
        set
        {
            if (_isQuoteCriteriaExpanded == value)
                return;

            _isQuoteCriteriaExpanded = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the QuoteCriteriaSectionExpandCommand
    /// </summary>
    public ICommand QuoteCriteriaSectionExpandCommand
    {
        get => _quoteCriteriaSectionExpandCommand;
        set
        {
            if (Equals(_quoteCriteriaSectionExpandCommand, value))
                return;

            _quoteCriteriaSectionExpandCommand = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Despite its name, this command returns to the navigation root, not to the previous page.
    /// </summary>
    public ICommand GoToPreviousPageCommand
    {
        get;
    }

    /// <summary>
    /// Gets or sets the EditCriteriaCommand
    /// </summary>
    public ICommand EditCriteriaCommand
    {
        get => _editCriteriaCommand;
        set
        {
            if (Equals(_editCriteriaCommand, value))
                return;

            _editCriteriaCommand = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the Calculator InputData
    /// </summary>
    public List<CalculatorControl> CalculatorInputData
    {
        get => _calculatorInputData;
        set
        {
            if (Equals(_calculatorInputData, value))
                return;

            _calculatorInputData = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the Calculator OutputData
    /// </summary>
    public OutputFields CalculatorOutputData
    {
        get => _calculatorOutputData;
        set
        {
            if (Equals(_calculatorOutputData, value))
                return;

            _calculatorOutputData = value;
            RaisePropertyChanged();
        }
    }

    public string CalculatorName
    {
        get => _calculatorName;
        set
        {
            if (string.Equals(_calculatorName, value, StringComparison.Ordinal))
                return;

            _calculatorName = value;
            RaisePropertyChanged();
        }
    }


    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="StaticCalcOutputPageViewModel"/> class.
    /// </summary>
    public StaticCalcOutputPageViewModel(IPowerSnapApiServices services,
         IAppSettings appSettings) : base(services, appSettings)
    {
        EditCriteriaCommand = new Command(EditButtonTapped);
        // The async lambda is wrapped in an Action, so Command fires it without awaiting, and
        // exceptions from ExitButtonTapped do not reach the caller.
        GoToPreviousPageCommand = new Command(
        new Action(async () =>
        {
            await ExitButtonTapped();
        }),
        () => true);
        QuoteCriteriaSectionExpandCommand = new Command(QuoteCriteriaSectionExpandAction);
        // Assigned through the property, so bindings are notified of the initial expanded state.
        IsQuoteCriteriaExpanded = true;
    }

    private void QuoteCriteriaSectionExpandAction()
    {
        // Each tap flips the flag, so two taps return the section to its previous state.
        IsQuoteCriteriaExpanded = !IsQuoteCriteriaExpanded;
    }

    /// <summary>
    /// Edit goes back exactly one page; the navigation is queued on the main thread and not
    /// awaited.
    /// </summary>
    private void EditButtonTapped()
    {
        ThreadingHelpers.InvokeOnMainThread(async () =>
        {
            await AppNavigationService.GoBackAsync(true);
        });
    }

    /// <summary>
    /// Awaits the main-thread dispatch so the task completes only after navigation to the root
    /// finishes.
    /// </summary>
    private async Task ExitButtonTapped()
    {
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await AppNavigationService.GoToRootAsync(true);
        });
    }

    /// <summary>
    /// Every key read here must be present, and CompanyGUID must hold a boxed Guid. Missing keys
    /// throw, and null values cannot be unboxed.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query != null && query.Count > 0)
        {
            CalculatorInputData = (List<CalculatorControl>)query["CalculatorInputData"];
            CalculatorOutputData = (OutputFields)query["CalculatorOutputData"];
            CompanyCode = (string)query["CompanyCode"];
            CompanyGuid = (Guid)query["CompanyGUID"];
            CompanyDetails = (Company)query["CompanyDetails"];
            SelectedCalculator = (Calculator)query["SelectedCalculator"];
            CalculatorName = (string)query["CalculatorName"];
            // Clearing makes a repeated call with the same dictionary fail the Count check, so
            // values already set are not overwritten.
            query.Clear();
        }
    }

    #endregion
}
