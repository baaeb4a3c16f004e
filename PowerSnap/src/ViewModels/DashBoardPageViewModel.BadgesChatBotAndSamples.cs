/*
 * Normalises file-card badge counts, opens the chat bot behind a rate limit on recent order
 * submissions, and saves or clears the bot conversation depending on how the chat view closes. It
 * also loads sample file cards and file details from JSON resources embedded in the assembly, and
 * builds the serialized email payload for a calculator result or error. It sorts file messages and
 * reads company details passed in through Shell navigation query attributes. SaveBotOrder is
 * reached through NavigateToChatBot, which shows the spinner and loads the Direct Line secret
 * first; SaveBotOrder hides the spinner before opening the chat view. State is shared through the
 * app cache (start-order timestamps, bot messages) and static members of BotConnectorService,
 * ChatBotPageViewModel and App.
 */
namespace PowerSnap.ViewModels
{
    using CommunityToolkit.Mvvm.Messaging;
    using CommunityToolkit.Mvvm.Messaging.Messages;
    using IdentityModel.OidcClient;
    using MoreLinq;
    using Plugin.StoreReview;
    using PowerSnap.Helpers;
    using PowerSnap.ViewModels.ChatBot;
    using Renvetor.ELLETEC.Core.Model;
    using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
    using Renvetor.ELLETEC.Mobile.Core.Pages;
    using Renvetor.ElneLia.Mobile.Core.Helpers;
    using Renvetor.ElneLia.Mobile.Core.Services.Request;
    using Renvetor.ElneLia.Mobile.Core.Services.Response;
    using Renvetor.ElneLia.Mobile.Helpers;
    using Renvetor.ElneLia.Mobile.Models;
    using Renvetor.ElneLia.Mobile.Models.Models;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Text.Json;

    /// <summary>
    /// View Model for the footer main Home page
    /// </summary>
    public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
    {
        #region File Card

        /// <summary>
        /// Update the File Card Detail Badge Count
        /// </summary>
        /// <param name="item">File Card Detail Response</param>
        private void UpdateFileDetailBadge(FileCardDetailResponse item)
        {
            // Each count string is capped at "99" when it parses above 99 and becomes null when it
            // is exactly "0"; for example "150" becomes "99", "0" becomes null and "42" is kept.
            // Convert.ToInt32 treats a null string as 0, so a null count stays null, while a
            // non-numeric string throws FormatException.
            if (Convert.ToInt32(item.DocumentCount) > 99)
            {
                item.DocumentCount = "99";
            }
            else if (item.DocumentCount == "0")
            {
                item.DocumentCount = null;
            }

            if (Convert.ToInt32(item.ProgressCount) > 99)
            {
                item.ProgressCount = "99";
            }
            else if (item.ProgressCount == "0")
            {
                item.ProgressCount = null;
            }

            if (Convert.ToInt32(item.MessageCount) > 99)
            {
                item.MessageCount = "99";
            }
            else if (item.MessageCount == "0")
            {
                item.MessageCount = null;
            }

            // Runs only after all three counts are normalised, so the headers receive the capped
            // or nulled values.
            this.LoadFileListHeaders(item.DocumentCount,item.ProgressCount,item.MessageCount);

        }

        /// <summary>
        /// Update the File Card Badge Count
        /// </summary>
        /// <param name="count">Count</param>
        private static void UpdateBadgeCount(int count)
        {

        }

        #endregion

        #region ChatBot

        /// <summary>
        /// Gets the bot config key
        /// </summary>
        /// <returns>The Task.</returns>
        private async Task<string> GetChatBotConfigKey()
        {
            // Returns the service's configuration value unchanged; NavigateToChatBot stores it as
            // the Direct Line secret.
            var chatConfig = await this._services.UserService.GetChatBotConfig();
            return chatConfig;
        }

        /// <summary>
        /// Navigates to chat bot.
        /// </summary>
        /// <param name="startorderclickedfrom"><see cref="string"/> startorderclickedfrom.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task NavigateToChatBot(string startorderclickedfrom = "Dashboard")
        {
            AppSpinner.ShowLoading();
            // The secret is fetched only while the static value is null or empty, so later
            // openings reuse it without another service call.
            if (string.IsNullOrEmpty(BotConnectorService.ChatBotDirectlineSecret))
            {
                BotConnectorService.ChatBotDirectlineSecret = await this.GetChatBotConfigKey();
            }

            // Only an entry from the dashboard resets the global address, quote-flow and
            // calculator state; other callers keep whatever those values already hold.
            if (startorderclickedfrom == "Dashboard")
            {
                App.PropertyAddress = string.Empty;
                App.IsQuoteChatFlow = false;
                App.CalculatorState = default;
                // More than one cached state marks the session as multi-state; zero or one state
                // clears the flag.
                if (this._services.AppCache.State.StatesList.Count > 1)
                {
                    App.IsMutipleState = true;
                }
                else
                {
                    App.IsMutipleState = false;
                }
            }

            var currentdate = DateTime.Now;
            // Old submission timestamps are pruned only when the entry at index 0 is older than
            // the configured window. For example, with a 60-minute window and entries 70 and 10
            // minutes old, the 70-minute entry is removed and the 10-minute one is kept. A null
            // list skips this step.
            if (this._services.AppCache.State.StartOrderSubmittedDatetime?.Count > 0)
            {
                if ((currentdate - this._services.AppCache.State.StartOrderSubmittedDatetime[0]).TotalMinutes > _appSettings.StartOrderDateDifferenceInMinutes)
                {
                    // The loop runs over a ToList copy so that removing items from the cached list
                    // does not disturb the enumeration.
                    this._services.AppCache.State.StartOrderSubmittedDatetime.ToList().ForEach((item) =>
                    {
                        var date1 = DateTime.Now;
                        if ((date1 - item).TotalMinutes > _appSettings.StartOrderDateDifferenceInMinutes)
                        {
                            this._services.AppCache.State.StartOrderSubmittedDatetime.Remove(item);
                        }
                    });
                }
            }

            // When the pruned list still holds StartOrderCount or more entries, no order starts
            // and the user is told how long to wait. The wait is the window minus the age of the
            // entry at index 0, truncated: with a 60-minute window and an entry 45.5 minutes old,
            // 14.5 becomes 14. A null list compares as false, so the order proceeds.
            if (this._services.AppCache.State.StartOrderSubmittedDatetime?.Count >= _appSettings.StartOrderCount)
            {
                var date2 = DateTime.Now;
                var minutes = (int)(_appSettings.StartOrderDateDifferenceInMinutes - (date2 - this._services.AppCache.State.StartOrderSubmittedDatetime[0]).TotalMinutes);
                // The spinner shown at the start is hidden here on the blocked path; on the other
                // path SaveBotOrder hides it.
                AppSpinner.HideLoading();
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Maximum orders have been reached.  Please wait " + minutes + " minutes to submit your next order.", "OK");
            }
            else
            {
                await this.SaveBotOrder(startorderclickedfrom);
            }
        }

        /// <summary>
        /// Save Bot Order
        /// </summary>
        /// <param name="startorderclickedfrom"><see cref="string"/> startorderclickedfrom.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task SaveBotOrder(string startorderclickedfrom)
        {
            // Records that the start-order flow was visited and, when a company name is known,
            // stores it as the selected company.
            AppStorageHelper.SaveStartOrderVisitedBit(this._services, true);
            if (!string.IsNullOrEmpty(this.CompanyDetails?.CompanyName))
            {
                AppStorageHelper.SaveSelectedCompany(this._services, this.CompanyDetails.CompanyName);
            }

            // A null cached list is replaced by a new empty list only in the local variable; in
            // that case IsEnableEntry is left unchanged.
            var chatMessages = this._services.AppCache.State.BotMessages;
            if (chatMessages is null)
            {
                chatMessages = [];
            }

            //Reset Enable Flag When Come From DashBoard
            else
            {
                // The buttons on the last message are re-enabled so a resumed conversation can be
                // answered again.
                if (chatMessages.Count > 0)
                {
                    if (chatMessages[chatMessages.Count - 1].ButtonCollection?.Count > 0)
                    {
                        chatMessages[chatMessages.Count - 1].ButtonCollection.ForEach(x => x.IsEnable = true);
                    }
                }
                // Text entry is enabled only when messages exist and the last message has no
                // button collection at all; an empty but non-null collection still disables entry.
                IsEnableEntry = chatMessages.Count != 0 && chatMessages[chatMessages.Count - 1].ButtonCollection == null;
            }

            AppSpinner.HideLoading();


            // The chat view's result decides the path below: "Minimize" keeps the conversation,
            // "Exit" discards it, and any other value closes it and saves the order.
            var returnValue = await AppPopupInputService.ShowChatBotView(this.ChatStatus, chatMessages.ToList<object>(), startorderclickedfrom);
            //Reset Flag
            ChatBotPageViewModel.IsSubscribed = false;
            ChatBotPageViewModel.BotService = null;
            // For any result other than Minimize or Exit, the chat is marked closed, stored
            // messages are emptied and the "StartChatBot" registration is removed. The order is
            // saved only when a conversation id and a non-empty watermark exist. ClearData on this
            // path runs only after that background save, so without a conversation it is not
            // called here.
            if (returnValue.ToString() != "Minimize" && returnValue.ToString() != "Exit")
            {
                this.ChatStatus = "Closed";
                BotConnectorService.Started = false;
                this.BotIconVisible = false;
                AppStorageHelper.SaveBotMessage(this._services, []);
                WeakReferenceMessenger.Default.Unregister<string, string>(this, "StartChatBot");
                if (BotConnectorService.ConversationId != null && !string.IsNullOrEmpty(BotConnectorService.WaterMark))
                {
                    // The save runs as a discarded background task, so this method returns without
                    // waiting for it and without observing its exceptions.
                    _ = Task.Run(async () =>
                      {
                          // The payload is built from the current static chat-bot values;
                          // EmailCopiedDateTime is always sent as null.
                          var userinput = new Dictionary<string, string>
                          {
                              ["ConversationId"] = BotConnectorService.ConversationId,
                              ["FileName"] = ChatBotPageViewModel.FileName,
                              ["Stream64Encoded"] = ChatBotPageViewModel.Base64EncodedStreamString,
                              ["WaterMark"] = BotConnectorService.WaterMark,
                              ["DocumentEmailUniqueNumber"] = ChatBotPageViewModel.DocumentEmailUniqueNumber,
                              ["EmailCopiedDateTime"] = null,
                              ["DeviceDensity"] = App.DeviceDensity,
                              ["DeviceType"] = App.DeviceType
                          };
                          await this._services.ChatBotService.SaveBotOrder(this._services, userinput, ChatBotPageViewModel.IsFileUploaded, BotConnectorService.OrderDetail, ChatBotPageViewModel.IsBotOrderSubmit);
                          this.ClearData();
                      });
                }
                return;
            }

            // Minimize keeps the stored messages and shows the bot icon so the chat can be
            // reopened. The progress is saved when a conversation id exists, without requiring a
            // watermark and without clearing data.
            if (returnValue.ToString() == "Minimize")
            {
                this.ChatStatus = "Minimize";
                this.BotIconVisible = true;

                if (BotConnectorService.ConversationId != null)
                {
                    var userinput = new Dictionary<string, string>
                    {
                        ["ConversationId"] = BotConnectorService.ConversationId,
                        ["FileName"] = ChatBotPageViewModel.FileName,
                        ["Stream64Encoded"] = ChatBotPageViewModel.Base64EncodedStreamString,
                        ["WaterMark"] = BotConnectorService.WaterMark,
                        ["DocumentEmailUniqueNumber"] = ChatBotPageViewModel.DocumentEmailUniqueNumber,
                        ["EmailCopiedDateTime"] = null,
                        ["DeviceDensity"] = App.DeviceDensity,
                        ["DeviceType"] = App.DeviceType
                    };
                    // The started task is stored in a local that is never awaited, so the save
                    // also runs without the caller waiting.
                    var message = _ = Task.Run(() => this._services.ChatBotService.SaveBotOrder(this._services, userinput, ChatBotPageViewModel.IsFileUploaded, BotConnectorService.OrderDetail, ChatBotPageViewModel.IsBotOrderSubmit));
                }
            }
            else
            {
                // Reached only for "Exit": the chat is closed and its data cleared at once, and no
                // order is saved.
                ChatStatus = "Closed";
                BotConnectorService.Started = false;
                this.BotIconVisible = false;
                AppStorageHelper.SaveBotMessage(this._services, []);
                WeakReferenceMessenger.Default.Unregister<string, string>(this, "StartChatBot");
                this.ClearData();
                return;
            }
        }

        /// <summary>
        /// GetSampleFileCardFromLocal
        /// </summary>
        private ObservableCollection<FileCardListResponse> GetSampleFileCardFromLocal()
        {

            //Assembly instance which host the namespace needed.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            ////path,followed by foldername,namespace and finallt file name along with its extension
            string file = "PowerSnap.SampleJson.SampleFileCard.json";

            ////create an instance of stream and open the local resource file.
            Stream stream = assembly.GetManifestResourceStream(file);
            // The resource name is namespace-qualified; if no embedded resource matches, the
            // returned stream is null and the StreamReader constructor throws
            // ArgumentNullException.
            using (var reader = new StreamReader(stream))
            {
                //Json string along with the file name.
                string responses = reader.ReadToEnd();

                //Deserialize Json string to a list of expected keys.
                List<FileCardListResponse> val = JsonSerializer.Deserialize<List<FileCardListResponse>>(responses);
                // FileList keeps the status-sorted list, while the badges are updated from the
                // list in its deserialized order.
                FileList = SortByStatus(val);
                UpdateFileListBadge(val, null);

                // Only the first collectionsize sorted cards are shown in CollectionList.
                this.CollectionList = new ObservableCollection<FileCardListResponse>(FileList.Take(collectionsize).ToList());   
                // The counter is reset, then each shown card gets its running index as
                // AutomationId; with three cards the ids are "0", "1" and "2" and the count ends
                // at 3.
                this.CollectionListCount = 0;
                if(this.CollectionList.Count > 0)
                {
                    foreach (var item in this.CollectionList)
                    {
                        item.AutomationId = this.CollectionListCount.ToString();
                        this.CollectionListCount++;
                    }
                }
                return this.CollectionList;
            }
        }

        
        /// <summary>
        /// GetSampleFileDetailFromLocal
        /// </summary>
        private static FileCardDetailResponse GetSampleFileDetailFromLocal()
        {
            //Assembly instance which host the namespace needed.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            ////path,followed by foldername,namespace and finallt file name along with its extension
            string file = "PowerSnap.SampleJson.SampleFileDetail.json";

            ////create an instance of stream and open the local resource file.
            Stream stream = assembly.GetManifestResourceStream(file);
            // Follows the same embedded-resource pattern as the sample file cards, deserializing a
            // single detail object instead of a list.
            using (var reader = new StreamReader(stream))
            {
                //Json string along with the file name.
                string responses = reader.ReadToEnd();

                //Deserialize Json string to a list of expected keys.
                FileCardDetailResponse val = JsonSerializer.Deserialize<FileCardDetailResponse>(responses);
                return val;
            }
        }

        /// <summary>
        /// SampleFileLinkCommandTapped
        /// </summary>
        private void SampleFileLinkCommandTapped()
        {
            // Only changes visibility; no data is loaded here.
            this.IsCollectionViewVisible = true;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Save the Final Response (InputString).
        /// </summary>
        /// <param name="calculatorInputData">CalculatorInputData.</param>
        /// <param name="additionalUserInputControls">Additional User Input Controls</param>
        /// <param name="calcName">Calculator Name</param>
        /// <param name="calculatorOutputResponse"><see cref="CalculatorOutputResponse"/> Represents the CalculatorOutputResponse</param>
        /// <param name="calculatorErrorResponse"><see cref="ResponseInfo"/> Represents the ResponseInfo</param>
        /// <param name="showInLeFormatValue"><see cref="string"/> Represents the ShowIn L && E Format</param>
        public void GetStartOrderInputString(List<CalculatorControl> calculatorInputData, List<CalculatorControl> additionalUserInputControls, string calcName, CalculatorOutputResponse calculatorOutputResponse, ResponseInfo<Error> calculatorErrorResponse, string showInLeFormatValue)
        {
            // The user from the cache must be non-null, because its fields are read in both
            // payload branches. An output response takes precedence over an error response.
            User user = this._services.AppCache.State.UserInfo;
            InputData inputData = null;
            InputDataError errorInputData = null;
            if (calculatorOutputResponse != null)
            {
                //To update output file according to the editable value
                if (additionalUserInputControls != null)
                {
                    // Only editable label fields with a non-blank new title are renamed in the
                    // output data before it is converted for email.
                    var displayControls = additionalUserInputControls.Where(l => l.IsLabelEditableField && !string.IsNullOrWhiteSpace(l.NewTitle)).ToList();
                    calculatorOutputResponse.OutputData = CalculatorDataParser.RenameEditableFieldinResponse(displayControls, calculatorOutputResponse.OutputData);
                }

                // The body, email, company name and subject fields are left empty in the payload;
                // only fields, calculator name, user data and output carry values.
                inputData = new InputData()
                {
                    InputObject = new MailInputDetails()
                    {
                        Fields = CalculatorDataParser.ConvertInputValuesForEmail(calculatorInputData),
                        CalculatorName = calcName,
                        UserData = new UserInfoForEmail()
                        {
                            Email = user.Email,
                            FirstName = user.FirstName,
                            LastName = user.LastName,
                            IsCCEmail = user.IsCCEmail,
                            Phone = user.Phone,
                            CompanyName = user.CompanyName,
                            Company = user.Company
                        },
                        OutputObject = CalculatorDataParser.ConvertOutputValuesForEmail(calculatorOutputResponse, CompanyDetails.CalculatorConfig.ColSpan, CompanyCode,calculatorInputData, showInLeFormatValue),
                        Body = string.Empty,
                        Email = string.Empty,
                        CompanyName = string.Empty,
                        Subject = string.Empty,
                        DefaultSub = string.Empty
                    }
                };
            }
            else if (calculatorErrorResponse != null)
            {
                // On the error path, the error response itself is sent as the output object, with
                // no conversion.
                errorInputData = new InputDataError()
                {
                    InputObject = new MailInputErrorDetails()
                    {
                        Fields = CalculatorDataParser.ConvertInputValuesForEmail(calculatorInputData),
                        CalculatorName = calcName,
                        UserData = new UserInfoForEmail()
                        {
                            Email = user.Email,
                            FirstName = user.FirstName,
                            LastName = user.LastName,
                            IsCCEmail = user.IsCCEmail,
                            Phone = user.Phone,
                            CompanyName = user.CompanyName,
                            Company = user.Company
                        },
                        OutputObject = calculatorErrorResponse,
                        Body = string.Empty,
                        Email = string.Empty,
                        CompanyName = string.Empty,
                        Subject = string.Empty,
                        DefaultSub = string.Empty
                    }
                };
            }
            // When both responses are null, both payload objects stay null and InputString becomes
            // the JSON text "null".
            var serializedString = inputData is not null ? JsonSerializer.Serialize(inputData) : JsonSerializer.Serialize(errorInputData);
            InputString = serializedString;
        }

        /// <summary>
        /// Sorts the messages.
        /// </summary>
        /// <param name="messages"><see cref="List"/> messages/param>
        /// <returns>The <see cref="ObservableCollection"/>.</returns>
        private static ObservableCollection<FileMessages> SortMessageCollection(List<FileMessages> messages)
        {
            // A null list yields an empty collection instead of throwing.
            if (messages == null)
            {
                return [];
            }
            // Unread messages are ordered first; the stable second sort then orders by calendar
            // date, newest first, so within one day unread messages stay ahead of read ones. For
            // example, a read and an unread message from today come before any message from
            // yesterday, and the unread one comes first.
            messages = messages.OrderBy(x => x.IsRead == true).ToList();
            messages = messages.OrderByDescending(x => x.MessageDateTime.Date).ToList();

            return new ObservableCollection<FileMessages>(messages);
        }

        /// <summary>
        /// Called INTERNALLY when processing <see cref="IQueryAttributable.ApplyQueryAttributes" /> for a <see cref="ShellNavigationQueryParameterAttribute"/>.
        /// </summary>
        /// <param name="query">A containing the value of the property. The key represents the property's name.</param>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            try
            {
                // The query must contain CompanyDetails, DashBoardViewIsVisible and IsFirstSplash;
                // a missing key or wrong type throws and is handled by the catch below.
                if (query != null && query.Count > 0)
                {
                    var company = query[nameof(CompanyDetails)];
                    this.CompanyDetails = (Company)company;
                    this.CompanyName = this.CompanyDetails.CompanyName;
                    this.CompanyCode = this.CompanyDetails.CompanyCode;
                    this.CompanyGuid = this.CompanyDetails.CompanyGUID;
                    this.DashBoardViewIsVisible = (bool)query[nameof(this.DashBoardViewIsVisible)];
                    this.IsFirstSplash = (bool)query[nameof(this.IsFirstSplash)];
                    // After it is read, the visibility entry is overwritten with true, so any
                    // later read of this same dictionary sees true.
                    query[nameof(this.DashBoardViewIsVisible)] = true;
                    AppStorageHelper.SaveSelectedCompany(this._services, this.CompanyDetails.CompanyName);
                    // Only the presence of a ResetTabs key matters; its value is ignored.
                    if (query.TryGetValue(nameof(ResetTabs), out _))
                    {
                        this.ResetTabs();
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure while applying the query is passed to the UI error handler with the
                // Ignore action, so navigation continues.
                this.HandleUIError(exc, true, ViewModelError.ErrorAction.Ignore);
            }
        }

        /// <summary>
        /// Resolves the profile page view model.
        /// </summary>
        /// <param name="vm">The profile page view model.</param>
        private void ResolveViewModel(ProfilePageViewModel vm)
        {
            // Passes the current company identity to the profile view model so both views refer to
            // the same company.
            vm.CompanyCode = this.CompanyCode;
            vm.CompanyDetails = this.CompanyDetails;
            vm.CompanyGuid = this.CompanyGuid;
        }

        #endregion
    }
}
