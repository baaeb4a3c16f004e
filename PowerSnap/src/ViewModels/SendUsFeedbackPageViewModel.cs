/*
 * Drives a feedback form made of a feature category picker, a message box and an optional contact
 * detail. On navigation in, it loads category names behind a "Select" placeholder and prefills the
 * user's email. EnableDisableSaveButton recomputes the remaining character count and whether Send
 * is enabled; it runs on message entry and whenever the category changes. Sending validates the
 * contact detail, maps the chosen name back to its id, posts the feedback, and on success shows a
 * thank-you popup and returns to the dashboard. Leaving with a typed message, or with a category
 * chosen when using the back command, asks for confirmation first. The Clicked flag guards the
 * send path against re-entry.
 */
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;
using Renvetor.ELLETEC.Core.Common.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;

namespace PowerSnap.ViewModels
{
    public class SendUsFeedbackPageViewModel : ViewModelBase
    {
        private CustomDelegateTimerCommand _goToPreviousPageCommand;
        public CustomDelegateTimerCommand GoToPreviousPageCommand
        {
            get => _goToPreviousPageCommand;
            set
            {
                if (Equals(_goToPreviousPageCommand, value))
                    return;

                _goToPreviousPageCommand = value;
                RaisePropertyChanged();
            }
        }

        private CustomDelegateTimerCommand _sendButtonTappedCommand;
        public CustomDelegateTimerCommand SendButtonTappedCommand
        {
            get => _sendButtonTappedCommand;
            set
            {
                if (Equals(_sendButtonTappedCommand, value))
                    return;

                _sendButtonTappedCommand = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Runs EnableDisableSaveButton each time it executes, so the Send state and
        /// remaining-character count follow the text as it is typed.
        /// </summary>
        public CustomDelegateCommand EntryCommand { get; }

        private string _messageValue;
        public string MessageValue
        {
            get { return _messageValue; }
            set
            {
                if (string.Equals(_messageValue, value, StringComparison.Ordinal))
                    return;

                _messageValue = value;
                RaisePropertyChanged();
            }
        }

        private bool _isSendButtonEnabled;
        public bool IsSendButtonEnabled
        {
            get
            { return _isSendButtonEnabled; }
            set
            {
                if (_isSendButtonEnabled == value)
                    return;

                _isSendButtonEnabled = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Holds the characters remaining out of 200, not the maximum length. For example, a
        /// 15-character message leaves 185.
        /// </summary>
        private int _characterLimit;
        public int CharacterLimit
        {
            get
            { return _characterLimit; }
            set
            {
                if (_characterLimit == value)
                    return;

                _characterLimit = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Keeps the full feature models so that SendButtonTapped can map a selected display name
        /// back to its FeatureTypeMasterId.
        /// </summary>
        private List<Renvetor.ElneLia.Mobile.Models.Models.FeedbackFeatureModel> _featureList;
        public List<Renvetor.ElneLia.Mobile.Models.Models.FeedbackFeatureModel> FeatureList
        {
            get => _featureList;
            set
            {
                if (Equals(_featureList, value))
                    return;

                _featureList = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Holds display names only; once loaded, index 0 is always the "Select" placeholder.
        /// </summary>
        private ObservableCollection<string> _featureListView;
        public ObservableCollection<string> FeatureListView
        {
            get => _featureListView;
            set
            {
                if (Equals(_featureListView, value))
                    return;

                _featureListView = value;
                RaisePropertyChanged();
            }
        }

        private string _userContactDetail;
        public string UserContactDetail
        {
            get { return _userContactDetail; }
            set
            {
                if (string.Equals(_userContactDetail, value, StringComparison.Ordinal))
                    return;

                _userContactDetail = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// "Yes" means the user wants to be contacted. Only then is UserContactDetail validated and
        /// sent, and a "1" flag passed.
        /// </summary>
        private string _radioButtonSelectedValue;
        public string RadioButtonSelectedValue
        {
            get { return _radioButtonSelectedValue; }
            set
            {
                if (string.Equals(_radioButtonSelectedValue, value, StringComparison.Ordinal))
                    return;

                _radioButtonSelectedValue = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set to true when a send begins. It is reset on validation failure, on either server
        /// outcome and on exceptions, so a second tap is ignored only while a send is in progress.
        /// </summary>
        private bool _clicked;
        public bool Clicked
        {
            get
            { return _clicked; }
            set
            {
                if (_clicked == value)
                    return;

                _clicked = value;
                RaisePropertyChanged();
            }
        }

        private string _selectedItem;
        public string SelectedItem
        {
            get
            { return _selectedItem; }
            set
            {
                if (string.Equals(_selectedItem, value, StringComparison.Ordinal))
                    return;

                _selectedItem = value;
                RaisePropertyChanged();
                // Changing the category re-runs the Send check, so choosing "Select" disables the
                // button even when the message is valid.
                EnableDisableSaveButton();
            }
        }

        public SendUsFeedbackPageViewModel(IPowerSnapApiServices services,IAppSettings appSettings) : base(services ,appSettings)
        {
            GoToPreviousPageCommand = new CustomDelegateTimerCommand(GoToPreviousPageTapped, () => true);
            SendButtonTappedCommand = new CustomDelegateTimerCommand(SendButtonTapped, () => true);
            EntryCommand = new CustomDelegateCommand(EnableDisableSaveButton, () => true);
        }
        protected async override Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
        {
            // State is reset before loading. The button starts disabled with all 200 characters
            // available, then the list loads and its first entry is selected. When loading fails,
            // FeatureListView is empty and SelectedItem becomes null.
            IsSendButtonEnabled = false;
            CharacterLimit = 200;
            await GetFeatureList();
            SelectedItem = FeatureListView?.FirstOrDefault();
            RadioButtonSelectedValue = "Yes";
            // Prefills the contact with the cached user's email; together with "Yes" on the line
            // above, this means validation starts against that email.
            UserContactDetail = _services.AppCache.State.UserInfo.Email;
            AppLogger.SetScreenAndClassName("SendFeedback Screen", "SendUsFeedbackPageViewModel");
            await base.OnShellNavigatingIn(sender, args);
        }
        protected async override Task OnShellNavigatingOut(string sender, ShellNavigatingEventArgs args)
        {
            // Only a non-empty message triggers this prompt; a chosen category alone does not,
            // unlike in GoToPreviousPageTapped.
            if (!string.IsNullOrEmpty(MessageValue))
            {
                // The deferral holds the Shell navigation while the popup is awaited, and the
                // finally block completes it even if the popup throws.
                var deferral = args.GetDeferral();
                try
                {
                    var action = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Alert", "You have made changes, do you wish to navigate away?", "Yes", "No");
                    // Answering "Yes" clears the message and lets navigation continue; any other
                    // answer cancels it.
                    if (action == "Yes")
                        MessageValue = string.Empty;
                    else
                        args.Cancel();
                }
                finally
                {
                    deferral?.Complete();
                }
            }
            await base.OnShellNavigatingOut(sender, args);
        }
        public async Task GoToPreviousPageTapped()
        {
            // Confirmation is needed when a message was typed or a real category was picked;
            // otherwise navigation goes straight to the dashboard.
            if (!string.IsNullOrEmpty(MessageValue) || (!string.IsNullOrEmpty(SelectedItem) && !SelectedItem.Equals("Select")))
            {
                await ValidateMessage();
            }
            else
            {
                NavigateToPreviousPage();
            }
        }
        private async Task GetFeatureList()
        {
            try
            {
                var response = await _services.UserService.GetFeedbackFeatureList();
                // A new empty collection is assigned before the response is checked, so the picker
                // is emptied even when the request fails.
                FeatureListView = new ObservableCollection<string>();
                if (response.IsOK())
                {
                    // The list constructor is given the server's Feature collection. If Item1 or
                    // Feature is null it throws ArgumentNullException, which the catch below
                    // passes to HandleUIError.
                    FeatureList = new List<Renvetor.ElneLia.Mobile.Models.Models.FeedbackFeatureModel>(response.Data.Item1?.Feature);
                    if (FeatureList?.Count > 0)
                    {
                        foreach (var item in FeatureList)
                        {
                            FeatureListView.Add(item.FeatureTypeName);
                        }
                        // The placeholder is inserted after the names and then selected, so the
                        // picker opens on "Select" with Send disabled.
                        FeatureListView.Insert(0,"Select");
                        SelectedItem = FeatureListView.FirstOrDefault();
                    }
                }
                else
                {
                    AppErrorService.AddError(response.ErrorMessage);
                    await AppErrorService.ProcessErrors();
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex);
            }
        }
        private void EnableDisableSaveButton()
        {
            // Spaces and newlines are removed before the length test, so "a \n b" counts as "ab"
            // (length 2) and keeps Send disabled; other whitespace, such as tabs, still counts.
            // The remaining count uses the raw length, spaces included.
            if (string.IsNullOrEmpty(MessageValue) || MessageValue.Replace(" ", "").Replace("\n", "").Length < 3 || string.IsNullOrEmpty(SelectedItem) || SelectedItem.Equals("Select"))
            {
                IsSendButtonEnabled = false;
                CharacterLimit = 200 - (string.IsNullOrEmpty(MessageValue) ? 0 : MessageValue.Length);
            }
            else
            {
                CharacterLimit = 200 - (string.IsNullOrEmpty(MessageValue) ? 0 : MessageValue.Length);
                IsSendButtonEnabled = true;
            }
        }
        private async Task GetValidationMessage()
        {
            // Clicked stays true only when validation passes. The caller reads it afterwards:
            // false means an error popup was shown.
            if (Clicked)
                return;

            Clicked = true;
            var validatedMessage = ValidateEntry();
            if (!string.IsNullOrEmpty(validatedMessage))
            {
                Clicked = false;
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", validatedMessage, "OK");
            }
        }
        private async Task SendButtonTapped()
        {
            if (Clicked)
                return;
            await GetValidationMessage();
            if (!Clicked)
                return;
            var featureIndex = string.Empty;
            // Every entry is scanned and the last exact name match wins. Parsing and reformatting
            // normalises the id, so "07" becomes "7"; if nothing matches, featureIndex stays
            // empty.
            FeatureList.ForEach(item =>
            {
                if (item.FeatureTypeName.Equals(SelectedItem))
                {
                    featureIndex = int.Parse(item.FeatureTypeMasterId).ToString();
                }
            });

            // The submission event is tracked before the request, whatever its result.
            TrackEventDetails("send_feedback", "Feedback Submitted", "user_id", _services.AppCache.State.UserInfo.UserId);
            try
              {
                  // The contact flag is "1" with the contact detail when the radio value is "Yes",
                  // and otherwise "0" with an empty string.
                  var response = await _services.UserService.SendFeedback(featureIndex, MessageValue, RadioButtonSelectedValue.Equals("Yes") ? "1" : "0", RadioButtonSelectedValue.Equals("Yes") ? UserContactDetail : "", App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);
                  // Item1 false means the server rejected the feedback. Its own message in Item2
                  // is preferred, falling back to ErrorMessage.
                  if (response.Data.Item1.Equals(false))
                  {
                      Clicked = false;
                      AppErrorService.AddError(response.Data.Item2 ?? response.ErrorMessage);
                      await AppErrorService.ProcessErrors();
                      TrackEventDetails("send_feedback", "Failure in submitting feedback", "user_id", _services.AppCache.State.UserInfo.UserId);

                  }
                  else
                  {
                      Clicked = false;
                      await AppPopupInputService.ShowMessageOkAlertPopup("Thank you!", "Your feedback has been sent.", "OK");
                      NavigateToRootPage();
                  }
              }
            catch (Exception ex)
              {
                  Clicked = false;
                  HandleUIError(ex);
              }
        }
        private void NavigateToRootPage()
        {
            // Clearing the message before navigating stops OnShellNavigatingOut from prompting
            // again. After a successful send the category cannot be "Select", so this branch is
            // taken.
            if (MessageValue?.Length > 0 || !SelectedItem.Equals("Select"))
            {
                MessageValue = string.Empty;
                NavigateToPreviousPage();
            }

        }
        private async Task ValidateMessage()
        {
            if (MessageValue?.Length > 0 || !SelectedItem.Equals("Select"))
            {
                var action = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Alert", "You have made changes, do you wish to navigate away?", "Yes", "No");
                if (action == "Yes")
                {
                    // The condition is checked again after the popup is awaited, and the message
                    // is cleared before navigating so OnShellNavigatingOut does not prompt a
                    // second time.
                    if (MessageValue?.Length > 0 || !SelectedItem.Equals("Select"))
                    {
                        MessageValue = string.Empty;
                        NavigateToPreviousPage();
                    }
                }
            }
        }
        private string ValidateEntry()
        {
            // An empty contact detail, or a radio value other than "Yes", skips validation and
            // counts as valid.
            if (!string.IsNullOrEmpty(UserContactDetail) && RadioButtonSelectedValue.Equals("Yes"))
            {
                // The pattern takes an optional "1" or "1-" prefix. Next comes a three-digit block
                // whose first digit is 2–9 and second is 0–8, optionally in parentheses. Then
                // three digits starting 2–9, then four digits, with optional hyphens between
                // groups. For example, "(212) 555-1234" loses its space and matches.
                Regex regex = new Regex(@"^(1-?)?(\([2-9][0-8]\d{1}\)|[2-9][0-8]\d{1})-?[2-9]\d{2}-?\d{4}$", RegexOptions.None, TimeSpan.FromMilliseconds(100));
                var UserMobile = System.Text.RegularExpressions.Regex.Replace(UserContactDetail.Trim(), @"\s", "", RegexOptions.None, TimeSpan.FromMilliseconds(100));
                // The original text is accepted when it either matches the phone pattern after
                // whitespace is removed or passes the email check.
                if (!regex.IsMatch(UserMobile) && !ValidationHelpers.IsValidEmail(UserContactDetail))
                {
                    return "Enter valid Contact Details";
                }
            }
            // Null signals valid input to GetValidationMessage, which then leaves Clicked set.
            return null;
        }
        private void NavigateToPreviousPage() 
        {
            ThreadingHelpers.InvokeOnMainThread(async () =>
            {
                // Navigates to the absolute dashboard route rather than popping, with an empty
                // initialiser. The call is not awaited, so callers continue before navigation
                // finishes.
                await AppNavigationService.GoToAsync<DashBoardPageViewModel>("//roottab/dashboard/dashboardpage", (vm) =>
                {
                }, true);
            });
        }
    }
}
