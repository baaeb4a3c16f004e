/*
 * Handles the dashboard's saved quotes: it moves quotes held in the local app cache up to the
 * quote service, loads the user's quotes from the service one page at a time into QuotesList, and
 * sets the tab and list flags from the company feature. Opening a saved quote fetches its details,
 * runs the calculator again on its stored inputs, and moves to the output page with a parameter
 * dictionary. Both the list and the detail fetch go through QuoteService.GetQuotes, with "list" or
 * "details" as the mode. When a service returns an error status, the message goes to
 * AppErrorService and the method stops; exceptions are logged or passed to HandleUIError.
 */
using Microsoft.Maui.Controls;
using PowerSnap.Helpers;
using Renvetor.ELLETEC.Core;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Mobile.Core.Pages;
using Renvetor.ELLETEC.Mobile.Core.Services;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;
using Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace PowerSnap.ViewModels;

public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
{
    private async Task MigrateQuotesToDataBase()
    {
        // With a null cached list the null-conditional Count gives null, and null > 0 is false, so
        // both a null list and an empty list skip the whole migration.
        if (_services.AppCache.State.QuoteList?.Count > 0)
        {
            // The company code comes from the first cached quote only and is used for the whole
            // batch.
            var companyCode = _services.AppCache.State.QuoteList[0].TitleCompanyCode;

            // The name/type swap has to run before serialization, so that both the CalcType field
            // and the stored JSON carry the corrected values.
            await ReverseCacheCalcNameandType();
            var saveQuoteItemList = new List<SaveQuoteItem>();

            _services.AppCache.State.QuoteList.ForEach(quote =>
            {
                // Each quote is serialized whole into QuoteJson, and its type and name are also
                // sent as separate fields.
                saveQuoteItemList.Add(new SaveQuoteItem()
                {
                    CalcType = quote.CalcType,
                    QuoteName = quote.QuoteName,
                    QuoteJson = JsonSerializer.Serialize(quote)
                });
            });

            // All cached quotes go out in a single call, with Guid.Empty as the first argument and
            // false as the last.
            var saveQuoteResponse = await _services.QuoteService.SaveUpdateQuote(Guid.Empty, companyCode, App.DeviceType,
            App.DeviceDensity, _services.AppCache.State.UserInfo.UserCode, _services.AppCache.State.UserInfo.UserId, saveQuoteItemList, false);

            // On a service error the cached quotes stay where they are, because the cache is only
            // cleared further down.
            if (saveQuoteResponse.Status == ServiceStatus.Error)
            {
                AppErrorService.AddError(saveQuoteResponse.ErrorMessage);
                await AppErrorService.ProcessErrors();
                return;
            }
            // The cache is cleared only when the payload status is exactly "Success"; any other
            // value leaves the quotes cached.
            if (saveQuoteResponse.Data.Status == "Success")
            {
                AppStorageHelper.ClearQuoteCache(_services);
            }
        }
    }
    /// <summary>
    /// Requirement : Get Quotes from Service upon App launch.
    /// </summary>
    public async Task GetQuotes()
    {

        try
        {
            // QuoteSet counts the pages fetched so far. For example, QuoteSet 3 with 30 of 30
            // quotes loaded returns at once, while QuoteSet 3 with 20 of 30 loaded still fetches.
            if (QuoteSet >= 3 && QuotesList.Count == App.TotalQuoteCount) { return; }
            // GetQuotesCalled stays true while the request is in flight and is reset on both the
            // error path and the success path.
            GetQuotesCalled = true;


            QuotesList ??= new();
            // The loading spinner is shown only for the first page, so later pages load without
            // the overlay.
            if (QuoteSet == 0)
            {
                AppSpinner.ShowLoading();
            }

            // QuoteSet is passed as the page index, along with the user id and company code.
            var quotesListResponse = await _services.QuoteService.GetQuotes("list", _services.AppCache.State.UserInfo.UserId, _services.AppCache.State.UserInfo.CompanyCode, QuoteSet, null);

            if (quotesListResponse.Status == ServiceStatus.Error)
            {
                GetQuotesCalled = false;
                AppErrorService.AddError(quotesListResponse.ErrorMessage);
                await AppErrorService.ProcessErrors();
                return;
            }

            // The page counter moves forward only after a successful response, so a failed request
            // asks for the same page next time.
            QuoteSet++;
            GetQuotesCalled = false;
            // MaxLimitCount is stored app-wide from every successful response, including an empty
            // one.
            App.MaxLimitCount = quotesListResponse.Data.MaxLimitCount;

            // A total of zero marks the dashboard as having no quotes; QuotesList is left as it
            // was.
            if (quotesListResponse.Data.TotalQuoteCount == 0)
            {
                IsQuotesPresent = false;
                AppSpinner.HideLoading();
                return;
            }

            var quoteCount = 0;

            // The items are added and the flags set on the main thread.
            ThreadingHelpers.InvokeOnMainThread(() =>
            {
                try
                {
                    quotesListResponse.Data.QuotesList?.ForEach(quote =>
                    {
                        Quotes item = JsonSerializer.Deserialize<Quotes>(quote.QuoteJson.ToString());
                        // AutomationId is the item's position within this response and starts
                        // again at 0 on each call, so page two's first item also gets "0".
                        item!.AutomationId = quoteCount.ToString();
                        quoteCount++;
                        QuotesList.Add(item);
                    });

                    AppSpinner.HideLoading();
                    IsQuotesPresent = true;
                    // A copy of every quote loaded so far and the service's total are stored
                    // app-wide; this total is what the early-exit check at the top compares
                    // against.
                    App.QuotesList = QuotesList.ToList();
                    App.TotalQuoteCount = quotesListResponse.Data.TotalQuoteCount;
                }
                catch (Exception e)
                {
                    AppLogger.LogException(e);
                }
            });

        }
        catch (Exception e)
        {
            AppLogger.LogException(e);
        }
        finally
        {
            // The finally block hides the spinner on every path, including the early returns and
            // exceptions, and this can happen before the main-thread block has run.
            AppSpinner.HideLoading();
        }
    }

    /// <summary>
    /// Reset all tabs visibility.
    /// </summary>
    public void ResetTabs()
    {
        try
        {
            var currentFeature = _services.AppCache.State.CompanyFeature;
            // IsLeftTab is cleared first, so any feature other than TabLeft leaves it false.
            IsLeftTab = false;
            // A feature value that matches no case changes nothing besides IsLeftTab.
            switch (currentFeature)
            {
                case CompanyFeature.TabLeft:
                    IsLeftTab = true;
                    IsRightTab = false;
                    IsTabVisible = true;
                    IsQuotesVisible = true;
                    IsTabCountVisible = false;
                    IsStaticFilesVisible = false;
                    break;
                case CompanyFeature.TabRight:
                    ShowQuotesOnly();
                    break;
                // TabNone hides the tabs and quotes and switches the list to transactions;
                // IsRightTab and IsStaticFilesVisible keep their previous values.
                case CompanyFeature.TabNone:
                    IsTabVisible = false;
                    IsQuotesVisible = false;
                    IsTabCountVisible = true;
                    ListType = "TRANSACTIONS";
                    break;
            }
        }
        catch (Exception e)
        {
            AppLogger.LogException(e);
        }
    }

    /// <summary>
    /// Used for TabRight: shows the quote list without the tab strip.
    /// </summary>
    public void ShowQuotesOnly()
    {
        IsTabVisible = false;
        IsQuotesVisible = true;
        IsTabCountVisible = false;
        IsStaticFilesVisible = false;
        ListType = "QUOTES";
    }

    /// <summary>
    /// Navigate to Sample Quote Output Page.
    /// </summary>
    /// <returns></returns>
    private async Task ShowSampleQuoteOutputPage()
    {
        Console.WriteLine("Click");
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await AppNavigationService.GoToAsync("SampleQuoteOutputPage", true);
            Console.WriteLine("Tap");
        });
    }
    /// <summary>
    /// Sample Output More Option Tap
    /// </summary>
    private async Task SampleMoreOptionTapped()
    {
        // The menu list is built with the flag true, and the popup's selection result is not used.
        List<object> moreList = PopUpHelper.GetCalcOutpageHeaderMoreMenuOptionList(true);
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await AppPopupInputService.ShowInputSelectionPopup(string.Empty, moreList);
        });
    }
    /// <summary>
    /// Returns trueValue when the condition holds, otherwise falseValue; the caller evaluates both
    /// values before the call.
    /// </summary>
    private static string CustomTernaryOperator(bool condition, string trueValue, string falseValue)
    {
        if (condition)
        {
            return trueValue;
        }

        return falseValue;
    }
    /// <summary>
    /// Navigates to the Quote Output Page when a quote is selected. 
    /// </summary>
    private async Task SavedQuoteCardTapped(string quoteId)
    {
        try
        {
            // A tap is ignored while a FloatingActionPopup is on the popup stack, so cards behind
            // that menu do not open a quote.
            if (!MopupService.Instance.PopupStack.Any(x => x is FloatingActionPopup))
            {
                AppSpinner.ShowLoading();
                // These app-wide flags mark a quote-opening flow and are set before the fetch.
                App.IsQuoteChatFlow = true;
                App.IsMutipleState = false;

                // In "details" mode the user id and company code are empty and the page is 0; only
                // quoteId selects the quote.
                var response = await _services.QuoteService.GetQuotes("details", string.Empty, string.Empty, 0, quoteId);

                if (response.Status == ServiceStatus.Error)
                {
                    AppErrorService.AddError(response.ErrorMessage);
                    await AppErrorService.ProcessErrors();
                    return;
                }

                // Only the first returned item is used, and its QuoteId overwrites whatever the
                // deserialized JSON held.
                Quotes quotes = JsonSerializer.Deserialize<Quotes>(response.Data.QuotesList[0].QuoteJson.ToString());
                quotes.QuoteId = response.Data.QuotesList[0].QuoteId;
                // The saved user inputs are turned back into a calculator request, so the output
                // page gets a freshly calculated result.
                List<InputDataReq> inputData = CalculatorDataParser.CreateInputDataReq(quotes.UserInputDictionary);
                // Device, company, calculator and user identifiers travel with the calculation
                // request.
                Dictionary<string, string> firebaseParameters = new()
                {
                    { nameof(App.DeviceType), App.DeviceType },
                    { nameof(App.DeviceDensity), App.DeviceDensity },
                    { nameof(CompanyCode), quotes.TitleCompanyCode},
                    { "CalculatorCode", quotes.CalcType },
                    { "CalculatorName", quotes.CalcName },
                    { "UserCode", _services.AppCache.State.UserInfo.UserCode},
                    { "UserId", _services.AppCache.State.UserInfo.UserId},

                };

                var responseCalcOutput = await _services.CalculatorService.DoCalculate(CompanyGuid, inputData, firebaseParameters);

                if (responseCalcOutput.Status == ServiceStatus.Error)
                {
                    AppErrorService.AddError(responseCalcOutput.ErrorMessage, default(Renvetor.ELLETEC.Mobile.Core.Infrastructure.ViewModelError.ErrorAction));
                    await AppErrorService.ProcessErrors();
                    return;
                }

                string desNetProc = string.Empty;
                // The price is routed by its title text. For example, PriceTitle "Sales Price"
                // fills salesPrice and leaves desiredNetProceeds empty, and "Desired Net Proceeds"
                // does the reverse.
                string salesPrice = CustomTernaryOperator(quotes.PriceTitle.Contains("Sales Price"), quotes.Price, string.Empty);
                string desiredNetProceeds = CustomTernaryOperator(quotes.PriceTitle.Contains("Desired Net Proceeds"), quotes.Price, string.Empty);
                // A LoanTitle containing "Loan Amount" sends LoanAmount as loanAmount. Any other
                // non-empty LoanTitle becomes title, and then estSalesPrice receives LoanAmount.
                // For example, LoanTitle "Est. Sales Price" gives an empty loanAmount, title "Est.
                // Sales Price" and estSalesPrice equal to LoanAmount.
                string loanAmount = CustomTernaryOperator(!string.IsNullOrEmpty(quotes.LoanTitle) && quotes.LoanTitle.Contains("Loan Amount"), quotes.LoanAmount, string.Empty);
                string title = CustomTernaryOperator(!string.IsNullOrEmpty(quotes.LoanTitle) && quotes.LoanTitle != "Loan Amount", quotes.LoanTitle, string.Empty);
                string estSalesPrice = CustomTernaryOperator(!string.IsNullOrEmpty(quotes.LoanTitle) && quotes.LoanTitle.Equals(title), quotes.LoanAmount, string.Empty);

                // Item1 holds the calculator output and Item2 the error. On success the section
                // headers are built, and output field labels are renamed from the quote's editable
                // fields.
                if (responseCalcOutput.Data.Item1 is not null)
                {
                    (responseCalcOutput, quotes) = AddHeadersAndControls(responseCalcOutput, quotes);

                    if (quotes.AdditionalUserInputControls is not null)
                    {
                        // Only fields whose labels are editable and that carry a non-blank
                        // NewTitle take part in the renaming.
                        List<CalculatorControl> newQuoteInputForEditableFields = quotes.AdditionalUserInputControls.Where(x => x.IsLabelEditableField && !string.IsNullOrWhiteSpace(x.NewTitle)).ToList();
                        responseCalcOutput.Data.Item1.OutputData = CalculatorDataParser.RenameEditableFieldinResponse(newQuoteInputForEditableFields, responseCalcOutput.Data.Item1.OutputData);
                    }
                }
                else if (responseCalcOutput.Data.Item2 is not null)
                {
                    // With no output, Headers is cleared and the error description reaches the
                    // output page under "ErrorDescription".
                    Headers = null;
                    desNetProc = responseCalcOutput.Data.Item2.ErrorDescription;
                }

                // The same input control list is passed as both the current and the original
                // input. CloneQuotes gives the output page an independent copy alongside the live
                // quotes instance, and title is uppercased, empty when no custom title was found.
                var navigationParameter = new Dictionary<string, object>
                {
                    {"CalculatorInputData", quotes.UserInputControls},
                    {"CalculatorInputDataOriginal", quotes.UserInputControls},
                    {"AdditionalCalculatorInputData", quotes.AdditionalUserInputControls},
                    {"Headers", Headers!},
                    {"DesNetProc", desiredNetProceeds},
                    {"SalesPrice", salesPrice},
                    {"LoanAmount", loanAmount},
                    {"CalculatorOutputResponse", responseCalcOutput.Data.Item1!},
                    {"EstSalesPrice",estSalesPrice},
                    {"OutputFieldTitleinQuoteCard",title.ToUpper()},
                    { "CompanyCode", CompanyCode},
                    { "CompanyGUID", CompanyGuid},
                    { "CompanyDetails", CompanyDetails},
                    { "CalcType", quotes.CalcType},
                    { "CalcName", quotes.CalcName},
                    { "IsFromInputPage", false},
                    { "CommonControlDictionary", quotes.UserInputDictionary},
                    { "QuoteName", quotes.QuoteName},
                    { "quotes", quotes},
                    { "CloneQuotes", DeepClone(quotes)!},
                    { "EditingQuote", null!},
                    {"ErrorDescription", desNetProc}
                };

                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.NavigateToAsync("CalculatorOutputPage", navigationParameter, true);
                });

                AppSpinner.HideLoading();
            }
        }
        catch (Exception ex)
        {
            HandleUIError(ex);
        }
    }

    /// <summary>
    /// Add headers , List of mandatory controls only needed for Quotes and Save Quote option
    /// </summary>
    /// <param name="responseCalcOutput"></param>
    /// <param name="quotes"></param>
    /// <returns></returns>
    private (ServiceResponse<(CalculatorOutputResponse, Error)>, Quotes) AddHeadersAndControls(ServiceResponse<(CalculatorOutputResponse, Error)> responseCalcOutput, Quotes quotes)
    {
        // Headers stays null when the output has one section or none, so no scrollable header
        // strip is built.
        Headers = null;
        // Each section becomes one header indexed by its position; three sections, for example,
        // give indexes 0, 1 and 2, with index 0 selected.
        if (responseCalcOutput.Data.Item1.OutputData.Count > 1)
        {

            AllCalculatorOutputData = responseCalcOutput.Data.Item1.OutputData;
            var count = 0;
            Headers = new ObservableCollection<ScrollableHeaderItemModel>();
            foreach (var columnHeader in responseCalcOutput.Data.Item1.OutputData)
            {
                ScrollableHeaderItemModel column = new()
                {
                    Header = columnHeader.SectionHeader,
                    IsSelected = false,
                    Index = count
                };
                Headers.Add(column);
                count++;
            }
            Headers[0].IsSelected = true;

        }
        var quoteInputControlList = new List<CalculatorControl>();
        foreach (var control in quotes.UserInputDictionary)
        {
            var newQuoteInputControl = new CalculatorControl()
            {
                Title = control.Title,
                DefaultValue = control.Value,
                IsVisible = control.IsMandatory,
                ShowInOutput = control.ShowInOutput,
            };
            if (control.ShowInOutput && control.IsMandatory)
            {
                quoteInputControlList.Add(newQuoteInputControl);
            }
        }
        // The same response and quotes instances come back unchanged; the method's effects are on
        // Headers and AllCalculatorOutputData.
        return (responseCalcOutput, quotes!);
    }

    /// <summary>
    /// Cache Previous Release Backward Compatible with Previous Release
    /// </summary>
    /// <returns></returns>
    private async Task ReverseCacheCalcNameandType()
    {
        var isCacheModified = false;

        for (var index = 0; index < _services.AppCache.State.QuoteList.Count; index++)
        {
            // When CalcType is longer than CalcName the two are treated as swapped and exchanged;
            // for example CalcType "Seller Net Sheet" with CalcName "SNS" ends up with CalcType
            // "SNS".
            if (_services.AppCache.State.QuoteList[index].CalcType.Length > _services.AppCache.State.QuoteList[index].CalcName.Length)
            {
                isCacheModified = true;
                var calcName = _services.AppCache.State.QuoteList[index].CalcName;
                var calcType = _services.AppCache.State.QuoteList[index].CalcType;
                _services.AppCache.State.QuoteList[index].CalcType = calcName;
                _services.AppCache.State.QuoteList[index].CalcName = calcType;
            }
        }

        // The cache is written back only when at least one quote was swapped.
        if (isCacheModified)
        {
            await _services.AppCache.Save();
        }
    }

    /// <summary>
    /// Shows the Calculator Menu.
    /// </summary>
    private async Task ShowCalculator()
    {
        // Call PopUpHelper and use GetCalculatorMenuOptionList() for list of PopUpHelper.
        List<object> calcTypeList = PopUpHelper.GetCalculatorMenuOptionList(_services);
        // This placeholder is replaced by whatever the popup returns.
        var selectedOption = new object();
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            selectedOption = await AppPopupInputService.ShowInputSelectionPopup(string.Empty, calcTypeList);
        });

        // The string "Close" means the popup was dismissed without a choice.
        if (selectedOption is string && (selectedOption as string).Equals("Close"))
        {
            return;
        }
        // Any other result is treated as an Item. A CalcType containing "ADDCALC" takes the
        // additional-calculator input path and the rest take the standard path; the item's Text is
        // passed along as the name.
        var tappedItem = selectedOption as Item;

        if (tappedItem.CalcType.Contains("ADDCALC"))
        {
            await FetchAdditionalCalculatorInputDetails(tappedItem.CalcType, tappedItem.Text);
        }
        else
        {
            await FetchCalculatorInputDetails(tappedItem.CalcType, tappedItem.Text);
        }
    }

}
