/*
 * Handles the dashboard's calculator and saved-quote actions. FetchCalculatorInputDetails loads a
 * calculator's primary inputs, additional inputs and states, then opens either the commission page
 * or the input page, passing a dictionary of parameters. FetchAdditionalCalculatorInputDetails
 * opens the input page with primary inputs only. MoreOptionTapped shows a per-quote menu that
 * deletes a quote, opens the email page or starts an order chat. The email and order paths first
 * call GetQuoteDetails, which reloads the stored quote and runs its calculation again. Navigation
 * runs on the main thread, and service failures are queued on AppErrorService and then shown
 * through ProcessErrors.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.Json;
using MoreLinq;
using PowerSnap.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using static Renvetor.ELLETEC.Mobile.Core.Infrastructure.ViewModelError;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.ViewModels
{
    public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
    {
        /// <summary>
        /// Loads the calculator definition for calcType and routes to the commission page or the
        /// input page; calcName is only carried into the SelectedCalculator parameter.
        /// </summary>
        private async Task FetchCalculatorInputDetails(string calcType, string calcName)
        {
            try
            {
                // The matching HideLoading call sits at the end of the try block, so it runs after
                // both the success branch and the failure branch.
                AppSpinner.ShowLoading();                
                // The response holds three lists: primary input controls, additional input
                // controls and states; device details and the cached user code and id go with the
                // request.
                ServiceResponse<(List<CalculatorControl> calculatorInputsResponse, List<CalculatorControl> additionalInputsResponse, List<States> stateResponse)> response = await _services.CalculatorService.GetCalculatorDetails(CompanyGuid, CompanyCode, calcType.ToString(), App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo.UserCode, _services.AppCache.State.UserInfo.UserId);

                if (response.Status == ServiceStatus.Success)
                {
                    // Both lists are wrapped in ObservableCollections and then replaced by the
                    // pair that AssignCommissionValueinList returns.
                    var calcControlList = new ObservableCollection<CalculatorControl>(response.Data.calculatorInputsResponse);
                    var addCalcControlList = new ObservableCollection<CalculatorControl>(response.Data.additionalInputsResponse);
                    (calcControlList, addCalcControlList) = await AssignCommissionValueinList(calcControlList, addCalcControlList);

                    // Each primary control gets its position as its AutomationId, so the first is
                    // "0", the second "1", and so on; additional controls are not numbered.
                    int j = 0;
                    foreach (CalculatorControl calc in calcControlList)
                    {
                        calc.AutomationId = j.ToString();
                        j++;
                    }

                    // The commission page opens only when the company's ShowCommissionPage setting
                    // contains calcType and the stored commissions-saved status is false; in every
                    // other case the input page opens.
                    if (CompanyDetails.CalculatorConfig.ShowCommissionPage.Contains(calcType) && !await PowerSnap.Helpers.AppStorageHelper.GetCommissionsSavedStatus(_services))
                    {
                        // NavigatetoCommission builds its collections from the raw response lists,
                        // not from the lists returned by AssignCommissionValueinList or the
                        // renumbered ones.
                        NavigatetoCommission(response, calcType, calcName);
                    }
                    else
                    {
                        // AdditionalDisplayControls keeps only the additional controls where both
                        // IsVisible and IsNestedControlVisible are true; EstSalesPrice, QuoteName
                        // and EditingQuote are passed as null.
                        var navigationParameter = new Dictionary<string, object>
                        {
                            ["InputControls"] = calcControlList,
                            ["AdditionalInputControls"] = addCalcControlList,
                            ["IsOptionalInfoVisible"] = true,
                            ["AdditionalDisplayControls"] = new ObservableCollection<CalculatorControl>(addCalcControlList.Where(l => l.IsVisible && l.IsNestedControlVisible)),
                            ["CompanyCode"] = CompanyCode,
                            ["CompanyGUID"] = CompanyGuid,
                            ["CompanyDetails"] = CompanyDetails,
                            ["States"] = response.Data.stateResponse,
                            ["SelectedCalculator"] = new Calculator { CalculatorCode = calcType, CalculatorName = calcName },
                            ["CalcCode"] = calcType.ToString(),
                            ["EstSalesPrice"] = null,
                            ["QuoteName"] = null,
                            ["EditingQuote"] = (object)null
                        };
                        // The navigation is awaited on the main thread, so the spinner is hidden
                        // only after NavigateToAsync completes.
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () => await AppNavigationService.NavigateToAsync("InputPage", navigationParameter));

                    }

                }
                else
                {
                    // The service's error message is queued and then shown right away, before the
                    // spinner is hidden.
                    AppErrorService.AddError(response.ErrorMessage);
                    await AppErrorService.ProcessErrors();
                }

                AppSpinner.HideLoading();
            }
            catch (Exception e)
            {
                HandleUIError(e);
            }
        }

        /// <summary>
        /// Builds the SetCommissionPage parameters from the raw response. Each commission value is
        /// the DefaultValue of the control whose ControlId matches: BuyerCommission,
        /// SellerCommission and TotalCommission from the primary list, OtherCommission from the
        /// additional list. It is null when no control matches, because Find then returns null.
        /// </summary>
        private void NavigatetoCommission(ServiceResponse<(List<CalculatorControl> calculatorInputsResponse, List<CalculatorControl> additionalInputsResponse, List<States> stateResponse)> response, string calcType, string calcName)
        {
            // A new SetCommissionPageViewModel is created only to read its commission string
            // properties for the three amount parameters below.
            var setCommissionPageViewModel = new SetCommissionPageViewModel(_services, _appSettings);
            var navigationParameter = new Dictionary<string, object>
            {
                ["InputControls"] = new ObservableCollection<CalculatorControl>(response.Data.calculatorInputsResponse),
                ["AdditionalInputControls"] = new ObservableCollection<CalculatorControl>(response.Data.additionalInputsResponse),
                ["AdditionalDisplayControls"] = new ObservableCollection<CalculatorControl>(response.Data.additionalInputsResponse.Where(l => l.IsVisible && l.IsNestedControlVisible)),
                ["CompanyCode"] = CompanyCode,
                ["CompanyGUID"] = CompanyGuid,
                ["CompanyDetails"] = CompanyDetails,
                ["States"] = response.Data.stateResponse,
                ["SelectedCalculator"] = new Calculator { CalculatorCode = calcType, CalculatorName = calcName },
                ["CalcCode"] = calcType.ToString(),
                ["BuyersCommissionValue"] = response.Data.calculatorInputsResponse.Find(x => x.ControlId.Equals("BuyerCommission"))?.DefaultValue,
                ["SellersCommissionValue"] = response.Data.calculatorInputsResponse.Find(x => x.ControlId.Equals("SellerCommission"))?.DefaultValue,
                ["TotalCommissionValue"] = response.Data.calculatorInputsResponse.Find(x => x.ControlId.Equals("TotalCommission"))?.DefaultValue,
                ["OthersCommissionValue"] = response.Data.additionalInputsResponse.Find(x => x.ControlId.Equals("OtherCommission"))?.DefaultValue,
                ["IsNextVisible"] = true,
                ["BuyersAmount"] = !string.IsNullOrEmpty(setCommissionPageViewModel.BuyersCommissionValue) ? Convert.ToDouble(CalculatorDataParser.RemoveSymbol(setCommissionPageViewModel.BuyersCommissionValue)) : 0,
                ["SellersAmount"] = !string.IsNullOrEmpty(setCommissionPageViewModel.SellersCommissionValue) ? Convert.ToDouble(CalculatorDataParser.RemoveSymbol(setCommissionPageViewModel.SellersCommissionValue)) : 0,
                ["OthersAmount"] = !string.IsNullOrEmpty(setCommissionPageViewModel.OthersCommissionValue) ? Convert.ToDouble(CalculatorDataParser.RemoveSymbol(setCommissionPageViewModel.OthersCommissionValue)) : 0,
            };

            // The navigation is dispatched without an await, so this method returns before the
            // page opens.
            ThreadingHelpers.InvokeOnMainThread(async () => await AppNavigationService.NavigateToAsync("SetCommissionPage", navigationParameter));

        }

        /// <summary>
        /// Opens the input page for a calculator with primary inputs only. Optional info is hidden,
        /// and the additional-control and state parameters are null.
        /// </summary>
        private async Task FetchAdditionalCalculatorInputDetails(string calcType, string calcName)
        {
            try
            {
                AppSpinner.ShowLoading();
                // Only calcType is sent; no company, device or user details are passed to this
                // service call.
                ServiceResponse<List<CalculatorControl>> response = await _services.CalculatorService.GetAdditionalCalculatorDetails(calcType);                
                if (response.IsOK())
                {
                    List<CalculatorControl> calcControlList = response.Data;                    
                    var navigationParameter = new Dictionary<string, object>
                    {
                        ["InputControls"] = new ObservableCollection<CalculatorControl>(calcControlList),                        
                        ["IsOptionalInfoVisible"] = false,
                        ["AdditionalInputControls"] = null,
                        ["AdditionalDisplayControls"] = null,                        
                        ["CompanyCode"] = CompanyCode,
                        ["CompanyGUID"] = CompanyGuid,
                        ["CompanyDetails"] = CompanyDetails,
                        ["SelectedCalculator"] = new Calculator { CalculatorCode = calcType, CalculatorName = calcName },
                        ["CalcCode"] = calcType,
                        ["EstSalesPrice"] = null,
                        ["QuoteName"] = null,
                        ["EditingQuote"] = (object)null,
                        ["States"] = null
                    };
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () => await AppNavigationService.NavigateToAsync("InputPage", navigationParameter));
                }
                else
                {
                    // Unlike FetchCalculatorInputDetails, the error is only queued here;
                    // ProcessErrors below runs after the spinner is hidden, on both branches.
                    AppErrorService.AddError(response.ErrorMessage);                    
                }
                AppSpinner.HideLoading();
                await AppErrorService.ProcessErrors();
            }
            catch (Exception e)
            {
                HandleUIError(e);
            }
        }

        /// <summary>
        /// Handles the per-quote menu. The chosen option's text selects delete, email or open
        /// order, and any other text does nothing.
        /// </summary>
        private async Task MoreOptionTapped(Quotes obj)
        {
            // Builds the option list with the flag set to true.
            List<object> moreList = PopUpHelper.GetCalcOutpageHeaderMoreMenuOptionList(true);

            object selectedOption = new object();
            // selectedOption is assigned inside the main-thread lambda; the popup returns either
            // the string "Close" or an Item.
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => selectedOption = await AppPopupInputService.ShowInputSelectionPopup(string.Empty, moreList));
            if (selectedOption is string && (selectedOption as string).Equals("Close"))
            { return; }

            // Any result other than the "Close" string is treated as an Item.
            Item option = selectedOption as Item;

            if (option.Text.Equals("Delete"))
            {
                // The quote is deleted only after confirmation; a "Cancel" result leaves
                // everything unchanged.
                string result = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Delete Quote?", "This quote will be permanently deleted from your dashboard.", okButtonText: "Delete", cancelButtonText: "Cancel");
                if (result.Equals("Cancel"))
                {
                    return;
                }

                ServiceResponse<QuoteResponse> serviceResponse = await _services.QuoteService.DeleteQuote(obj.QuoteId);
                // Removal needs both a successful service status and a payload Status of
                // "Success"; otherwise the error is shown as an alert.
                if (serviceResponse.Status.Equals(ServiceStatus.Success) && serviceResponse.Data.Status == "Success")
                {
                    // The quote is removed from the app-wide list, the global count goes down by
                    // one, and the quote is removed from this page's list so both lists stay in
                    // step.
                    App.QuotesList.Remove(obj);
                    App.TotalQuoteCount--;

                    QuotesList.Remove(obj);
                }
                else
                {
                    AppErrorService.AddError(serviceResponse.ErrorMessage, ErrorAction.ShowAlert);
                    await AppErrorService.ProcessErrors();
                }
                // This is recomputed on success and on failure; deleting the only quote leaves a
                // count of 0, which sets it to false.
                IsQuotesPresent = QuotesList.Count > 0;
            }
            else if (option.Text.Equals("Email"))
            {
                (ServiceResponse<(CalculatorOutputResponse outputData, Error outPutErrorRawData)> apiOutputResponse, Quotes current, string defaultValue) = await GetQuoteDetails(obj.QuoteId);
                {
                    // GetQuoteDetails has already shown its errors when it returns null parts, so
                    // this path just stops.
                    if (current == null || apiOutputResponse == null)
                        return;
                    // The raw calculation error is wrapped in ResponseInfo and ResponseMessage for
                    // the email page's CalculatorOutputErrorRawData parameter.
                    ResponseInfo<Error> rawData = new ResponseInfo<Error>
                    {
                        Message = new ResponseMessage<Error> { Error = apiOutputResponse.Data.outPutErrorRawData }
                    };
                    var navigationParameter = new Dictionary<string, object>
                        {
                            ["CalculatorInputData"] = current.UserInputControls,
                            ["CalculatorType"] = current.CalcType,
                            ["CompanyCode"] = CompanyCode,
                            ["CompanyGUID"] = CompanyGuid,
                            ["CompanyDetails"] = CompanyDetails,
                            ["ShowInLeFormatDefaultValue"] = defaultValue,
                            ["QuoteName"] = current.QuoteName,                          
                            ["AdditionalControls"] = current.AdditionalUserInputControls,
                            ["CalcName"] = current.CalcName,
                            ["CalculatorOutputRawData"] = apiOutputResponse.Data.outputData,
                            ["CalculatorOutputErrorRawData"] = rawData                            
                        };
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () => await AppNavigationService.NavigateToAsync("EmailQuotePage", navigationParameter));
                }
            }
            else if (option.Text.Equals("Open Order"))
            {
                (ServiceResponse<(CalculatorOutputResponse outputData, Error outPutErrorRawData)> apiOutputResponse, Quotes current, string defaultValue) = await GetQuoteDetails(obj.QuoteId);
                {
                    // As in the email path, a null quote or a null calculation response means an
                    // error was already shown.
                    if (current == null || apiOutputResponse == null)
                        return;
                    // Static App state is set from the quote before the chat starts: company,
                    // calculator, property address, the quote-chat flag, and a single-state flag
                    // of false.
                    App.CompanyCode = current.TitleCompanyCode;
                    App.CompanyGUID = current.TitleCompanyGUID;
                    App.CalculatorCode = current.CalcType;
                    App.PropertyAddress = current.PropertyAddress;
                    App.IsQuoteChatFlow = true;
                    App.IsMutipleState = false;
                    CalculatorControl stateControl = current.UserInputControls.Find(id => id.ControlId == "State");
                    // CalculatorState is cleared first, so a quote with no "State" control never
                    // keeps the value from an earlier quote.
                    App.CalculatorState = null;
                    if (stateControl != null)
                    {
                        App.CalculatorState = stateControl.DefaultValue;
                    }

                    ResponseInfo<Error> rawData = new ResponseInfo<Error>
                    {
                        Message = new ResponseMessage<Error> { Error = apiOutputResponse.Data.outPutErrorRawData }
                    };

                    // Builds the order-start input from the reloaded quote data before the
                    // chat-status check.
                    GetStartOrderInputString(current.UserInputControls,current.AdditionalUserInputControls,current.CalcName, apiOutputResponse.Data.outputData,rawData, defaultValue);

                    // A ChatStatus of "Minimize" makes the method show an alert instead of
                    // navigating to the chat bot.
                    if (ChatStatus == "Minimize")
                    {
                        await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Open Order is already in progress, please complete or exit that order before opening a new order.", "OK");
                    }
                    else
                    {
                        await NavigateToChatBot("Quotes");
                    }
                }
            }
        }

        /// <summary>
        /// To find the saved quote details and calculate the result again, as the quote has result in focus and we cannot use the existing 
        /// result data since that will cause issues if we trigger email from 2 different quote
        /// We cannot load the quote data into results page as that will remove the focus from that results as with the limited screen,
        /// email will be removed once we focus on the quote data
        /// </summary>
        /// <param name="quoteId"> Unique identifier for the particular quote</param>
        /// <returns>Output response from quote call, details of quote and show in LE format default value</returns>
        private async Task<(ServiceResponse<(CalculatorOutputResponse outputData, Error outPutErrorRawData)> outputResponse, Quotes quotes, string showInLeFormatDefaultValue)> GetQuoteDetails(string quoteId)
        {
            // Asks for the "details" of a single quote by its id, with empty filters and 0 for the
            // numeric argument.
            var quotesResponse = await _services.QuoteService.GetQuotes("details", string.Empty, string.Empty, 0, quoteId);
            // A failed lookup shows an alert and returns all nulls with an empty default value, so
            // callers stop.
            if (quotesResponse.Status == ServiceStatus.Fail)
            {
                AppErrorService.AddError(quotesResponse.ErrorMessage, ErrorAction.ShowAlert);
                await AppErrorService.ProcessErrors();
                return (null, null, string.Empty);
            }
            else
            {
                // Only the first entry of QuotesList is used; its QuoteJson is deserialized, and
                // the entry's QuoteId overwrites the id in the JSON.
                Quotes quotes = JsonSerializer.Deserialize<Quotes>(quotesResponse.Data.QuotesList[0].QuoteJson.ToString());
                quotes.QuoteId = quotesResponse.Data.QuotesList[0].QuoteId;

                // The stored input dictionary is turned into a calculation request. The
                // showInLeFormat field's value is kept, or "No" when that field is missing or its
                // value is null.
                var inputRequest = CalculatorDataParser.CreateInputDataReq(quotes.UserInputDictionary);
                var showInLeFormatDefaultValue = inputRequest.Find(x => x.FieldName == "showInLeFormat")?.Value ?? "No";

                // The headers use the quote's own company code, calculator code and calculator
                // name, while DoCalculate below receives this view model's CompanyGuid.
                var headers = new Dictionary<string, string>
                {
                    ["DeviceType"] = App.DeviceType,
                    ["DeviceDensity"] = App.DeviceDensity,
                    ["CompanyCode"] = quotes.TitleCompanyCode,
                    ["CalculatorCode"] = quotes.CalcType,
                    ["CalculatorName"] = quotes.CalcName,
                    ["UserCode"] = _services.AppCache.State.UserInfo.UserCode,
                    ["UserId"] = _services.AppCache.State.UserInfo.UserId
                };
                var apiOutputResponse = await _services.CalculatorService.DoCalculate(CompanyGuid, inputRequest, headers);
                if (apiOutputResponse.Status == ServiceStatus.Fail)
                {
                    AppErrorService.AddError(apiOutputResponse.ErrorMessage);
                    await AppErrorService.ProcessErrors();
                    // On a failed calculation the quote is still returned, but the response is
                    // null, so both callers return early.
                    return (null, quotes, showInLeFormatDefaultValue);
                }
                return (apiOutputResponse, quotes, showInLeFormatDefaultValue);
            }
        }

        /// <summary>
        /// Shows the sample quote card and hides the sample quote link.
        /// </summary>
        private void SampleQuoteLinkTapped()
        {
            IsSampleQuoteCardVisible = true;
            IsSampleQuoteVisible = false;
        }
    }
}
