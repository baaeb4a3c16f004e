/*
 * Shows modal popups on the Mopups stack and turns each one into an awaitable result. A Show
 * method builds a view, pushes it with MopupService.Instance.PushAsync, and creates a
 * CustomGeneralPopupView that serves only as a holder for a TaskCompletionSource. It then
 * subscribes to the view's events and awaits that source through Navigate. Handlers pop the top
 * popup and complete the source with a value such as the entered text, a button text, a selection,
 * or a fixed string like "Close". A clicked flag, local to each call and captured by its handlers,
 * lets only the first accepted press act, and IsShowing is shared state that the alert-style
 * methods raise while their popup is open.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Graphics;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ELLETEC.Mobile.Core.Pages;
using Renvetor.ELLETEC.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Models.Models;
using Renvetor.ElneLia.Mobile.Shared.Controls;
using Renvetor.ElneLia.Mobile.Shared.Controls.AlertViews;
using Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

namespace Renvetor.ElneLia.Mobile.Shared.Services;

public class PopupInputService : IPopupInputService
{
    /// <summary>
    /// Set true by the alert and text-input methods just before they await, and cleared by their
    /// handlers and by CloseLastPopup; the list, tooltip, chat, PDF and filter methods leave it
    /// unchanged.
    /// </summary>
    public bool IsShowing { get; set; }

    /// <summary>
    /// Returns the text typed into the view, or null when Cancel is pressed. OK with empty text
    /// shows the validation label and keeps the popup open for another try; e.g. OK on "" shows the
    /// label, then typing "Q1" and pressing OK pops the popup and returns "Q1".
    /// </summary>
    public async Task<string> ShowInputTextOkCancelAlertPopup(string titleText, string placeHolderText, string okButtonText, string cancelButtonText, string validationLabelText)
    {
        var inputView = new InputTextOkCancelView(titleText, placeHolderText, okButtonText, cancelButtonText, validationLabelText);

        await MopupService.Instance.PushAsync(inputView);

        // This view is not pushed; it only carries PageClosingTaskCompletionSource, whose task
        // Navigate awaits until a handler sets the result.
        var page = new CustomGeneralPopupView<string>();

        // Captured by both handlers so that only the first accepted press pops and completes; a
        // second SetResult on the same TaskCompletionSource would throw InvalidOperationException.
        var clicked = false;

        inputView.OkButtonEventHandler += async (sender, args) =>
        {
            // The clicked check sits inside the non-empty branch, so presses with empty text only
            // show the validation label and never lock out a later valid press.
            if (!string.IsNullOrEmpty(((InputTextOkCancelView)sender).TextInputResult))
            {
                if (clicked) return;
                clicked = true;
                ((InputTextOkCancelView)sender).IsValidationLabelVisible = false;
                // The pop is awaited before completing, so the popup is already off the stack when
                // the awaiting caller resumes.
                await MopupService.Instance.PopAsync();
                page.PageClosingTaskCompletionSource.SetResult(((InputTextOkCancelView)sender).TextInputResult);
            }
            else
            {
                ((InputTextOkCancelView)sender).IsValidationLabelVisible = true;
                return;
            }
            // Reached only on the accepted path, after SetResult; the empty-text branch returns
            // above and leaves IsShowing true.
            IsShowing = false;
        };

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            // null marks cancellation and cannot be confused with an accepted value, because OK
            // only completes with a non-empty string.
            page.PageClosingTaskCompletionSource.SetResult(null);
            IsShowing = false;
        };

        // Raised after the popup is pushed and its handlers are wired, and stays true until an
        // accepted OK or Cancel clears it.
        IsShowing = true;
        return await Navigate(page);
    }

    /// <summary>
    /// Same flow as the text-input popup, reading QuoteInputResult: non-empty text is returned,
    /// empty text shows the validation label, and Cancel returns null.
    /// </summary>
    public async Task<string> SaveQuoteAlertPopup(bool isWarningSignEnabled, string existingQuoteName, bool isQuoteNameExist)
    {
        var saveQuoteView = new SaveQuotePopupView(isWarningSignEnabled, existingQuoteName, isQuoteNameExist);

        await MopupService.Instance.PushAsync(saveQuoteView);

        var page = new CustomGeneralPopupView<string>();

        var clicked = false;

        saveQuoteView.OkButtonEventHandler += async (sender, args) =>
        {
            if (!string.IsNullOrEmpty(((SaveQuotePopupView)sender).QuoteInputResult))
            {
                if (clicked) return;
                clicked = true;
                ((SaveQuotePopupView)sender).IsValidationLabelVisible = false;
                await MopupService.Instance.PopAsync();
                page.PageClosingTaskCompletionSource.SetResult(((SaveQuotePopupView)sender).QuoteInputResult);
            }
            else
            {
                ((SaveQuotePopupView)sender).IsValidationLabelVisible = true;
                return;
            }
            IsShowing = false;
        };

        saveQuoteView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(null);
            IsShowing = false;
        };

        IsShowing = true;
        return await Navigate(page);
    }

    /// <summary>
    /// Completes with the text of the pressed button, so callers tell OK from Cancel by comparing
    /// the result with the okButtonText and cancelButtonText they passed; e.g. passing "Delete" and
    /// "Keep" yields "Delete" when OK is pressed.
    /// </summary>
    public async Task<string> ShowMessageOkCancelAlertPopup(string titleText, string messageText, string okButtonText, string cancelButtonText, bool isFromDeleteQuote = false, string messageLabel2 = "", string boldLabel1 = "", string boldLabel2 = "")
    {
        var inputView = new MessageAlertOkCancelView(titleText, messageText, okButtonText, cancelButtonText, isFromDeleteQuote, messageLabel2, boldLabel1, boldLabel2);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<string>();

        var clicked = false;

        inputView.OkButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            // Here IsShowing is cleared before the pop is awaited, whereas the input popups clear
            // it after completing.
            IsShowing = false;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(okButtonText);
        };

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            IsShowing = false;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(cancelButtonText);
        };

        IsShowing = true;
        return await Navigate(page);
    }

    /// <summary>
    /// Returns the view's InputSelectionStringResult when a selection event fires, or the string
    /// "Close" when the cancel event fires; the result is typed object, so callers check for
    /// "Close" before using it as a selection.
    /// </summary>
    public async Task<object> ShowInputSelectionPopup(string titleText, List<object> selectionList)
    {
        var inputView = new MultipleInputSectionPopup(selectionList, titleText);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        inputView.InputSelectionEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(((MultipleInputSectionPopup)sender).InputSelectionStringResult);
        };

        return await Navigate(page);

    }

    /// <summary>
    /// Same selection flow as ShowInputSelectionPopup, over a FloatingActionPopup built from the
    /// button list and position: a selection returns InputSelectionStringResult and cancel returns
    /// "Close".
    /// </summary>
    public async Task<object> ShowFloatingActionPopup(List<object> floatingActionButtonList, string position)
    {
        var inputView = new FloatingActionPopup(floatingActionButtonList, position);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        inputView.InputSelectionEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(((FloatingActionPopup)sender).InputSelectionStringResult);
        };

        return await Navigate(page);

    }


    /// <summary>
    /// Same selection flow: cancel yields "Close" and a selection yields the view's
    /// InputSelectionStringResult.
    /// </summary>
    public async Task<object> ShowCalculatorOptionalInputPopup(string titleText, object selectionList)
    {
        CalculatorOptionalInputPopup inputView;
        inputView = new CalculatorOptionalInputPopup(selectionList, titleText);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        inputView.InputSelectionEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(((CalculatorOptionalInputPopup)sender).InputSelectionStringResult);
        };

        return await Navigate(page);

    }

    /// <summary>
    /// Same selection flow for the email contact list, with emailIdValue and selectionCriteria
    /// handed to the view; cancel yields "Close".
    /// </summary>
    public async Task<object> ShowEmailContactsPopup(string titleText, object selectionList, string emailIdValue, string selectionCriteria)
    {
        EmailContactListPopup inputView;
        inputView = new EmailContactListPopup(selectionList, titleText, emailIdValue, selectionCriteria);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        inputView.InputSelectionEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(((EmailContactListPopup)sender).InputSelectionStringResult);
        };

        return await Navigate(page);

    }

    /// <summary>
    /// Same selection flow for the file card contact list; cancel yields "Close".
    /// </summary>
    public async Task<object> ShowFileCardEmailContactsPopup(object selectionList, object fileContactList)
    {
        FileCardEmailContactListPopup inputView;
        inputView = new FileCardEmailContactListPopup(selectionList, fileContactList);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        inputView.InputSelectionEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(((FileCardEmailContactListPopup)sender).InputSelectionStringResult);
        };

        return await Navigate(page);

    }

    /// <summary>
    /// Pops the top popup, if there is one, on the main thread without waiting for it. The returned
    /// task is already complete and IsShowing is cleared at once, possibly before the pop has run.
    /// Errors from the pop are swallowed, and the stack count check skips the pop when the stack is
    /// empty. No PageClosingTaskCompletionSource is completed by this method.
    /// </summary>
    public Task CloseLastPopup()
    {
        ThreadingHelpers.InvokeOnMainThread(async () =>
        {
            try
            {
                if (MopupService.Instance.CountPopupStack() > 0)
                {
                    await MopupService.Instance.PopAsync();
                }
            }

            catch { }
        });

        IsShowing = false;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Completes with okButtonText when OK is pressed. The holder is typed object, so the awaited
    /// value is cast back to string; the cast holds because okButtonText, a string, is the only
    /// value set.
    /// </summary>
    public async Task<string> ShowMessageOkAlertPopup(string titleText, string messageText, string okButtonText, string subTitleText = null, bool isAnimationEnabled = true)
    {
        var inputView = new MessageAlertOkView(titleText, subTitleText, messageText, okButtonText, isAnimationEnabled);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.OkButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            IsShowing = false;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(okButtonText);
        };

        IsShowing = true;
        return (string)await Navigate(page);
    }

    /// <summary>
    /// Waits for the holder's PageClosingTask, which finishes when a handler calls SetResult on its
    /// completion source; until then, the await stays pending.
    /// </summary>
    private static async Task<T> Navigate<T>(CustomGeneralPopupView<T> popup)
    {
        return await popup.PageClosingTask;
    }

    /// <summary>
    /// Same selection flow, with bindingContext handed to the view; cancel yields "Close".
    /// </summary>
    public async Task<object> ShowAdditionalDocumentsOptionalInputPopup(string titleText, object selectionList, object bindingContext)
    {
        AdditionalDocOptionalInputPopup inputView;

        inputView = new AdditionalDocOptionalInputPopup(selectionList, titleText, bindingContext);


        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        inputView.InputSelectionEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(((AdditionalDocOptionalInputPopup)sender).InputSelectionStringResult);
        };

        return await Navigate(page);

    }

    /// <summary>
    /// Tooltip popups complete only through their cancel event, always with "Close"; rectangle and
    /// statusBarHeight go to the view unchanged.
    /// </summary>
    public async Task<object> ShowFileToolTip(System.Drawing.Rectangle rectangle, double statusBarHeight = 0)
    {
        ToolTipView inputView;
        inputView = new ToolTipView(rectangle, statusBarHeight);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        return await Navigate(page);

    }

    /// <summary>
    /// Same close-only tooltip flow, with companyFeature passed to the view; the result is always
    /// "Close".
    /// </summary>
    public async Task<object> ShowStartOrderToolTip(string companyFeature, object rectangle, double statusBarHeight = 0)
    {
        StartOrderToolTipView inputView;
        inputView = new StartOrderToolTipView(companyFeature, rectangle, statusBarHeight);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        return await Navigate(page);
    }

    /// <summary>
    /// Same close-only tooltip flow, with the tab bar size passed to the view; the result is always
    /// "Close".
    /// </summary>
    public async Task<object> ShowMoreMenuToolTip(System.Drawing.Rectangle rectangle, double tabBarWidth, double tabBarHeight)
    {
        MoreMenuToolTipView inputView;
        inputView = new MoreMenuToolTipView(rectangle, tabBarWidth, tabBarHeight);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        return await Navigate(page);

    }
    
    /// <summary>
    /// The holder is created outside the main-thread block so Navigate can await it after that
    /// block returns, while creating, pushing and wiring the ChatBotView happen on the main thread.
    /// Either cancel event yields "Close", the exit event yields "Exit" and the minimize event
    /// yields "Minimize".
    /// </summary>
    public async Task<object> ShowChatBotView(string chatStatus, List<object> botMessage, string sartorderfrom)
    {
        var page = new CustomGeneralPopupView<object>();

        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            var inputView = new ChatBotView(chatStatus, botMessage, sartorderfrom);

            await MopupService.Instance.PushAsync(inputView);

            var clicked = false;

            inputView.CancelButtonEventHandler += async (sender, args) =>
            {
                if (clicked) return;
                clicked = true;
                // Every chat handler removes the "Exit Chatbot" messenger registration before
                // popping, whichever way the chat closes.
                UnSubscribingEvents();
                await MopupService.Instance.PopAsync();
                page.PageClosingTaskCompletionSource.SetResult("Close");
            };

            inputView.CancelButtonEventHandler1 += async (sender, args) =>
            {
                if (clicked) return;
                clicked = true;
                UnSubscribingEvents();
                await MopupService.Instance.PopAsync();
                page.PageClosingTaskCompletionSource.SetResult("Close");
            };
            // Exit_button and Minimize_button are local functions, so they can be subscribed here
            // before their declarations and still share the clicked flag and the holder.
            inputView.ExitChatBotEventHandler += Exit_button;
            inputView.MinimizeButtonEventHandler += Minimize_button;
            async void Exit_button(object? sender, EventArgs args)
            {
                if (clicked) return;
                clicked = true;
                UnSubscribingEvents();
                await MopupService.Instance.PopAsync();
                page.PageClosingTaskCompletionSource.SetResult("Exit");
            }
            async void Minimize_button(object? sender, EventArgs args)
            {
                if (clicked) return;
                clicked = true;
                UnSubscribingEvents();
                await MopupService.Instance.PopAsync();
                page.PageClosingTaskCompletionSource.SetResult("Minimize");
            }
        });

        return await Navigate(page);
    }

    /// <summary>
    /// OK and Close both yield "Close" and Cancel yields "Exit"; OK and Close differ in which
    /// Constants flag they set and which message they send.
    /// </summary>
    public async Task<object> ShowPdf()
    {
        var page = new CustomGeneralPopupView<object>();

        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            var inputView = new ChatBotPDFViewer();

            await MopupService.Instance.PushAsync(inputView);
            var clicked = false;
            inputView.OKButtonEventHandler += Ok_button;
            inputView.CancelButtonEventHandler += Cancel_button;
            inputView.CloseButtonEventHandler += Close_button;

            async void Ok_button(object? sender, EventArgs args)
            {
                if (clicked) return;
                clicked = true;
                // WeakReferenceMessenger delivers synchronously, so recipients of "DisplayPdf" run
                // with the flag set and before the popup is popped.
                Constants.IsfileDisplay = true;
                WeakReferenceMessenger.Default.Send("", "DisplayPdf");
                await MopupService.Instance.PopAsync();
                page.PageClosingTaskCompletionSource.SetResult("Close");
            }

            async void Cancel_button(object? sender, EventArgs args)
            {
                if (clicked) return;
                clicked = true;
                await MopupService.Instance.PopAsync();
                page.PageClosingTaskCompletionSource.SetResult("Exit");
            }

            async void Close_button(object? sender, EventArgs args)
            {
                if (clicked) return;
                clicked = true;
                // Here the result is set first, before the flag, the pop and the
                // "NavigateToDisplayPdf" message, so the awaiting caller can resume before those
                // steps; the message payload is this service instance.
                page.PageClosingTaskCompletionSource.SetResult("Close");
                Constants.IsFilePicker = true;
                await MopupService.Instance.PopAsync();
                WeakReferenceMessenger.Default.Send(this, "NavigateToDisplayPdf");
            }
        });

        return await Navigate(page);
    }
    /// <summary>
    /// Removes the registration for string messages on the "Exit Chatbot" token; each ChatBotView
    /// handler calls it.
    /// </summary>
    public static void UnSubscribingEvents()
    {
        WeakReferenceMessenger.Default.Unregister<string, string>("", "Exit Chatbot");
    }

    /// <summary>
    /// Closing completes with an empty string, the only result this popup gives.
    /// </summary>
    public async Task<object> ShowFullMessage(string fullmsg)
    {
        MesaageExpandViewer inputView;
        inputView = new MesaageExpandViewer(fullmsg);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("");
        };

        return await Navigate(page);
    }

    /// <summary>
    /// Completes with the Text of the Button that raised the cancel event, so the caption of the
    /// pressed button is the result.
    /// </summary>
    public async Task<object> ShowAppRatingView()
    {
        AppRatingPopupView inputView;
        inputView = new AppRatingPopupView();
        await MopupService.Instance.PushAsync(inputView);
        var page = new CustomGeneralPopupView<object>();
        var clicked = false;
        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult((sender as Microsoft.Maui.Controls.Button).Text);
        };
        return await Navigate(page);
    }

    /// <summary>
    /// Filter views complete only through CloseButtonEventHandler, always with "Close".
    /// </summary>
    public async Task<object> ShowFilterView()
    {
        FilterView inputView;
        inputView = new FilterView();

        await MopupService.Instance.PushAsync(inputView);
        var page = new CustomGeneralPopupView<object>();
        var clicked = false;

        inputView.CloseButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        return await Navigate(page);
    }

    /// <summary>
    /// Only the cancel event is wired here; it completes with cancelButtonText and clears IsShowing
    /// after the result is set.
    /// </summary>
    public async Task<string> ShowTeamsEditContactAlertPopup(string titleText, bool emailReadOnly, bool mobileReadOnly, string cancelButtonText, string okButtonText)
    {
        var inputView = new TeamsEditContactView(titleText, emailReadOnly, mobileReadOnly,cancelButtonText, okButtonText);

        await MopupService.Instance.PushAsync(inputView);
        
        var page = new CustomGeneralPopupView<string>();
        var clicked = false;
        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(cancelButtonText);
            IsShowing = false;
        };

        IsShowing = true;
        return await Navigate(page);
    }

    public async Task<object> ShowVerifyTeamsInvitePopup(object teamsPendingInvite)
    {
        VerifyTeamsAccessView inputView = new VerifyTeamsAccessView(teamsPendingInvite);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();
        IsShowing = true;
        return await Navigate(page);
    }

    /// <summary>
    /// Like ShowMessageOkCancelAlertPopup without a title: it returns okButtonText or
    /// cancelButtonText as an object and clears IsShowing before popping.
    /// </summary>
    public async Task<object> ShowMessageOkCancelAlertPopupWoTitle(string messageText, string cancelButtonText, string okButtonText)
    {
        var inputView = new MessageAlertOkCancelViewWoTitle(messageText, cancelButtonText, okButtonText);

        await MopupService.Instance.PushAsync(inputView);

        var page = new CustomGeneralPopupView<object>();

        var clicked = false;

        inputView.OkButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            IsShowing = false;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(okButtonText);
        };

        inputView.CancelButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            IsShowing = false;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult(cancelButtonText);
        };

        IsShowing = true;
        return await Navigate(page);
    }

    /// <summary>
    /// Same close-only flow as ShowFilterView, for the team-mate filter view; the result is always
    /// "Close".
    /// </summary>
    public async Task<object> ShowAddTeamMateFilterView()
    {
        var inputView = new AddTeamMateFilterView();

        await MopupService.Instance.PushAsync(inputView);
        var page = new CustomGeneralPopupView<object>();
        var clicked = false;

        inputView.CloseButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        return await Navigate(page);
    }

    /// <summary>
    /// Same close-only flow, for the status filter view; the result is always "Close".
    /// </summary>
    public async Task<object> ShowStatusFilterView()
    {
        var inputView = new TeamsFilterView();

        await MopupService.Instance.PushAsync(inputView);
        var page = new CustomGeneralPopupView<object>();
        var clicked = false;

        inputView.CloseButtonEventHandler += async (sender, args) =>
        {
            if (clicked) return;
            clicked = true;
            await MopupService.Instance.PopAsync();
            page.PageClosingTaskCompletionSource.SetResult("Close");
        };

        return await Navigate(page);
    }
}
