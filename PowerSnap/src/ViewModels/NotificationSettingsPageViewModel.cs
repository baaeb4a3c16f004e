/*
 * Drives a notification settings page with three groups (Progress, Document, Message), each
 * holding a master switch and Push, Text and Email channel switches. Navigation supplies the nine
 * channel values through ApplyQueryAttributes, OnPageLoad aligns each master with its channels,
 * and OnPageUnLoad sends all nine values to the server in the background. Two shared flags stop
 * setters from feeding back into each other: a master copies its value down to its channels, while
 * a channel change recomputes its master as the OR of its group without copying back. Each Push
 * setter reads the device's notification registration and keeps the switch off when the device
 * blocks notifications.
 */
using PowerSnap.Platforms;
using PowerSnap.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using MoreLinq;
using Microsoft.Maui.ApplicationModel;
using System.Threading.Tasks;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ELLETEC.RestClient.Models;
using Microsoft.Maui.Devices;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;

namespace PowerSnap.ViewModels;

/// <summary>
/// As an IQueryAttributable, the view model receives navigation parameters through
/// ApplyQueryAttributes.
/// </summary>
public class NotificationSettingsPageViewModel : ViewModelBase, IQueryAttributable
{

    public NotificationSettingsPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
    {
        // The second delegate returns true, so going back is never disabled.
        GoToPreviousPageCommand = new CustomDelegateTimerCommand(() => AppNavigationService.GoBackAsync(true), () => true);

    }

    public CustomDelegateTimerCommand GoToPreviousPageCommand { get; }

    private bool _progressAll;
    /// <summary>
    /// This is the master switch for the Progress group. While the value is copied down,
    /// _overAllToggled stops each channel setter from recomputing ProgressAll. When
    /// _individualSwitchToggled is set, a channel is recomputing this master, so nothing is copied
    /// back. Example: all channels are off and the user turns ProgressAll on; Email and Text become
    /// true, Push becomes true only if the device allows notifications, and ProgressAll stays true
    /// either way.
    /// </summary>
    public bool ProgressAll
    {
        get { return _progressAll; }
        set {
            if (_progressAll == value) return;
            _progressAll = value;
            RaisePropertyChanged(nameof(ProgressAll));
            _overAllToggled = true;
            if (!_individualSwitchToggled)
            {
                // The chained assignment sets ProgressEmail first and then ProgressText to the new
                // master value; ProgressPush is set last and may stay false after its device
                // check.
                ProgressText = ProgressEmail = _progressAll;
                ProgressPush = _progressAll;
            }
            // The flag is cleared after copying, so later channel changes go back to updating the
            // master.
            _overAllToggled = false;
        }
    }

    private bool _documentAll = true;
    /// <summary>
    /// This follows the same pattern as ProgressAll for the Document group. Its field starts true,
    /// so until OnPageLoad or a channel change it can read on while every channel is off.
    /// </summary>
    public bool DocumentAll
    {
        get { return _documentAll; }
        set {
            if (_documentAll == value) return;
            _documentAll = value;
            RaisePropertyChanged(nameof(DocumentAll));
            _overAllToggled = true;
            if (!_individualSwitchToggled)
            {
                DocumentText = DocumentEmail = _documentAll;
                DocumentPush = _documentAll;
            }
            _overAllToggled = false;
        }
    }

    private bool _progressPush;
    /// <summary>
    /// Unlike the Text and Email setters, the stored value comes from CheckNotificaitonSettings
    /// rather than directly from value, so while the device blocks notifications the switch stays
    /// false.
    /// </summary>
    public bool ProgressPush
    {
        get { return _progressPush; }
        set
        {
            if (_progressPush == value) return;
            NotificationsInterface notificationsInterface = new NotificationsInterface();
            // The registration is read again on each change, so permission granted or revoked in
            // system settings since the last change is picked up.
            DeviceNotificationSettingsEnabled = notificationsInterface.RegisteredForNotifications();
            // The old value decides whether ShowAlertPopup may show its alert; after the early
            // return above, an old value of false means the user is turning the switch on.
            _previousState = _progressPush;
            // .Result does not wait for the user, because ShowAlertPopup returns an already
            // completed task. Example: the device is off and the user turns ProgressPush on; the
            // alert is queued, the device flag (false) is returned, and _progressPush stays false.
            _progressPush = CheckNotificaitonSettings(value).Result;
            // The event is raised even when the stored value did not follow value, which lets a
            // bound switch snap back to off.
            RaisePropertyChanged(nameof(ProgressPush));
            if (!_overAllToggled)
            {
                _individualSwitchToggled = true;
                // The master is recomputed as the OR of the group's channels. The flag stops
                // ProgressAll's setter from copying the result back onto the channels.
                ProgressAll = _progressPush || _progressText || _progressEmail;
                _individualSwitchToggled = false;
            }
        }
    }

    private bool _progressText;
    /// <summary>
    /// This is a plain channel switch with no device check; outside a master-driven copy it
    /// recomputes ProgressAll.
    /// </summary>
    public bool ProgressText
    {
        get { return _progressText; }
        set
        {
            if (_progressText == value) return;
            _progressText = value;
            RaisePropertyChanged(nameof(ProgressText));
            if (!_overAllToggled)
            {
                _individualSwitchToggled = true;
                ProgressAll = _progressPush || _progressText || _progressEmail;
                _individualSwitchToggled = false;
            }
        }
    }

    private bool _progressEmail;
    public bool ProgressEmail
    {
        get { return _progressEmail; }
        set
        {
            if (_progressEmail == value) return;
            _progressEmail = value;
            RaisePropertyChanged(nameof(ProgressEmail));
            if (!_overAllToggled)
            {
                _individualSwitchToggled = true;
                ProgressAll = _progressPush || _progressText || _progressEmail;
                _individualSwitchToggled = false;
            }
        }
    }

    private bool _documentPush;
    /// <summary>
    /// It uses the same device check and snap-back as ProgressPush, then recomputes DocumentAll.
    /// </summary>
    public bool DocumentPush
    {
        get { return _documentPush; }
        set
        {
            if (_documentPush == value) return;
            NotificationsInterface notificationsInterface = new NotificationsInterface();
            DeviceNotificationSettingsEnabled = notificationsInterface.RegisteredForNotifications();
            _previousState = _documentPush;
            _documentPush = CheckNotificaitonSettings(value).Result;
            RaisePropertyChanged(nameof(DocumentPush));
            if (!_overAllToggled)
            {
                _individualSwitchToggled = true;
                DocumentAll = _documentPush || _documentText || _documentEmail;
                _individualSwitchToggled = false;
            }
        }
    }

    private bool _documentText;
    /// <summary>
    /// This is a plain channel switch; it recomputes DocumentAll unless DocumentAll itself is
    /// copying its value down.
    /// </summary>
    public bool DocumentText
    {
        get { return _documentText; }
        set
        {
            if (_documentText == value) return;
            _documentText = value;
            RaisePropertyChanged(nameof(DocumentText));
            if (!_overAllToggled)
            {
                _individualSwitchToggled = true;
                DocumentAll = _documentPush || _documentText || _documentEmail;
                _individualSwitchToggled = false;
            }
        }
    }

    private bool _documentEmail;
    public bool DocumentEmail
    {
        get { return _documentEmail; }
        set
        {
            if (_documentEmail == value) return;
            _documentEmail = value;
            RaisePropertyChanged(nameof(DocumentEmail));
            if (!_overAllToggled)
            {
                _individualSwitchToggled = true;
                DocumentAll = _documentPush || _documentText || _documentEmail;
                _individualSwitchToggled = false;
            }
        }
    }

    private bool _messageAll = true;
    /// <summary>
    /// This is the master for the Message group and starts true like DocumentAll; it uses the same
    /// copy-down rules as ProgressAll.
    /// </summary>
    public bool MessageAll
    {
        get { return _messageAll; }
        set {
            if (_messageAll == value) return;
            _messageAll = value;
            RaisePropertyChanged(nameof(MessageAll));
            _overAllToggled = true;
            if (!_individualSwitchToggled)
            {
                MessageText = MessageEmail = _messageAll;
                MessagePush = _messageAll;
            }
            _overAllToggled = false;
        }
    }

    private bool _messagePush;
    /// <summary>
    /// It uses the same device check as ProgressPush, so with notifications blocked it stays false
    /// and MessageAll is recomputed from Text and Email alone.
    /// </summary>
    public bool MessagePush
    {
        get { return _messagePush; }
        set
        {
            if (_messagePush == value) return;
            NotificationsInterface notificationsInterface = new NotificationsInterface();
            DeviceNotificationSettingsEnabled = notificationsInterface.RegisteredForNotifications();
            _previousState = _messagePush;
            _messagePush = CheckNotificaitonSettings(value).Result;
            RaisePropertyChanged(nameof(MessagePush));
            if (!_overAllToggled)
            {
                _individualSwitchToggled = true;
                MessageAll = _messagePush || _messageText || _messageEmail;
                _individualSwitchToggled = false;
            }
        }
    }

    private bool _messageText;
    public bool MessageText
    {
        get { return _messageText; }
        set
        {
            if (_messageText == value) return;
            _messageText = value;
            RaisePropertyChanged(nameof(MessageText));
            if (!_overAllToggled)
            {
                _individualSwitchToggled = true;
                MessageAll = _messagePush || _messageText || _messageEmail;
                _individualSwitchToggled = false;
            }
        }
    }

    private bool _messageEmail;
    public bool MessageEmail
    {
        get { return _messageEmail; }
        set
        {
            if (_messageEmail == value) return;
            _messageEmail = value;
            RaisePropertyChanged(nameof(MessageEmail));
            if (!_overAllToggled)
            {
                _individualSwitchToggled = true;
                MessageAll = _messagePush || _messageText || _messageEmail;
                _individualSwitchToggled = false;
            }
        }
    }

    /// <summary>
    /// Each channel setter already keeps its master equal to the OR of its group, so this mainly
    /// affects Document and Message, whose masters start true: if navigation left all their
    /// channels off, they are switched off here. Afterwards it records through AppStorageHelper
    /// that the page has been visited.
    /// </summary>
    public void OnPageLoad()
    {
        ProgressAll = ProgressPush || ProgressText || ProgressEmail;

        DocumentAll = DocumentPush || DocumentText || DocumentEmail;

        MessageAll = MessagePush || MessageText || MessageEmail;

        AppStorageHelper.SaveNotificationSettingVisitedBit(_services, true);

    }

    /// <summary>
    /// This returns before the save finishes, because the upload runs on a background task.
    /// </summary>
    public void OnPageUnLoad()
    {
        UpdateNotificationSettingsInDb();
    }

    /// <summary>
    /// It returns falseValue when condition is false and trueValue otherwise. The dynamic result is
    /// bound at run time to whichever property it is assigned to.
    /// </summary>
    private static dynamic CustomTernaryOperator(bool condition, object trueValue, object falseValue)
    {
        return !condition ? falseValue : trueValue;
    }

    private void UpdateNotificationSettingsInDb()
    {

        // The task is discarded, so the caller never waits and errors never reach it; the catch
        // below logs them instead.
        _ = Task.Run((async () =>
        {
            try
            {
                // There is one entry per group, in the order Document, Task, Messaging, and each
                // channel is sent as "1" when on and "0" when off.
                List<NotificationPreference> notificationTypes = new(3);

                notificationTypes.Add(new NotificationPreference()
                {
                    Type = "Document",
                    PushEnabled = CustomTernaryOperator(DocumentPush, "1", "0"),
                    TextEnabled = CustomTernaryOperator(DocumentText, "1", "0"),
                    EmailEnabled = CustomTernaryOperator(DocumentEmail, "1", "0"),
                });

                // The server type named Task is filled from the Progress switches.
                notificationTypes.Add(new NotificationPreference()
                {
                    Type = "Task",
                    PushEnabled = CustomTernaryOperator(ProgressPush, "1", "0"),
                    TextEnabled = CustomTernaryOperator(ProgressText, "1", "0"),
                    EmailEnabled = CustomTernaryOperator(ProgressEmail, "1", "0"),
                });

                notificationTypes.Add(new NotificationPreference()
                {
                    Type = "Messaging",
                    PushEnabled = CustomTernaryOperator(MessagePush, "1", "0"),
                    TextEnabled = CustomTernaryOperator(MessageText, "1", "0"),
                    EmailEnabled = CustomTernaryOperator(MessageEmail, "1", "0"),
                });

                List<NotificationPreference> localNotificationTypes = notificationTypes;

                // Device density and type come from App, and the company code, user id and user
                // code come from the cached user state.
                var data = await _services.UserService.SaveNotificationSettings(App.DeviceDensity, App.DeviceType,
                    _services.AppCache.State.UserInfo.CompanyCode,
                    _services.AppCache.State.UserInfo.UserId, _services.AppCache.State.UserInfo.UserCode, localNotificationTypes);

                ServiceResponse<NotificationReqBody> result = data;
                // Only the exact message "Error:0000" with no data is reported, as a db_update
                // tracking event tagged with the user id; other responses are not acted on.
                if (result.Message.Equals("Error:0000") && result.Data == null)
                {
                    TrackEventDetails("db_update", "Db update failure", "user_id", _services.AppCache.State.UserInfo.UserId);
                }

            }
            catch (Exception e)
            {
                // Exceptions from building or sending the request are logged and not rethrown.
                AppLogger.LogException(e);
            }
        }));
    }


    /// <summary>
    /// It returns value unchanged when the device allows notifications. Otherwise it triggers the
    /// alert and returns the device flag, which is still false at that point, so a push switch
    /// cannot be turned on.
    /// </summary>
    private async Task<bool> CheckNotificaitonSettings(bool value)
    {
        if (DeviceNotificationSettingsEnabled)
        {
            return value;
        }
         await ShowAlertPopup();
        return DeviceNotificationSettingsEnabled;

    }

    /// <summary>
    /// The alert is shown only when none is already open and the switch was off before the change.
    /// The dialog runs on the main thread and is not awaited. After it closes, whether the user
    /// chose Settings or Cancel, the device flag is read again, but the switches are not updated
    /// from it.
    /// </summary>
    private Task ShowAlertPopup()
    {
        if (!_popupOpened && !_previousState)
        {
            _popupOpened = true;
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                string res = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Alert", "Push Notifications are not enabled on your Device.  Please update your settings.", "Settings", "Cancel");
                if (res == "Settings")
                {
                    AppSettingsInterface.OpenAppSettings();
                }
                NotificationsInterface notificationsInterface = new NotificationsInterface();
                DeviceNotificationSettingsEnabled = notificationsInterface.RegisteredForNotifications();
                _popupOpened = false;
            });
        }
        return Task.CompletedTask;
    }

    /// <summary>Whether the device lets the app show notifications, read before each switch changes.</summary>
    public bool DeviceNotificationSettingsEnabled { get; set; }

    /// <summary>
    /// This is true while a channel setter writes its group's master, so the master does not copy
    /// its value back onto the channels.
    /// </summary>
    private bool _individualSwitchToggled;
    /// <summary>
    /// This is true while a master setter copies its value onto its channels, so they do not
    /// recompute the master; all three groups share it.
    /// </summary>
    private bool _overAllToggled;
    /// <summary>
    /// This is set while the device alert is showing, so a second change cannot open another alert.
    /// </summary>
    private bool _popupOpened;
    /// <summary>
    /// This holds the value a push switch had before its latest change, and is shared by all three
    /// push switches.
    /// </summary>
    private bool _previousState;

    /// <summary>
    /// All nine keys must be present with boolean values, or a lookup or cast throws. Each
    /// assignment goes through the normal setter, so push values pass the device check and each
    /// master is recomputed as its channels arrive. Clearing the dictionary keeps the same values
    /// from being applied again.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query != null && query.Count > 0)
        {
            ProgressPush = (bool)query["ProgressPush"];
            ProgressText = (bool)query["ProgressText"];
            ProgressEmail = (bool)query["ProgressEmail"];
            DocumentPush = (bool)query["DocumentPush"];
            DocumentText = (bool)query["DocumentText"];
            DocumentEmail = (bool)query["DocumentEmail"];
            MessagePush = (bool)query["MessagePush"];
            MessageText = (bool)query["MessageText"];
            MessageEmail = (bool)query["MessageEmail"];
            query.Clear();
        }
    }
}
