/*
 * Request bodies for notification features: saving and reading a user's preferences, and updating
 * or totalling badge counts by mobile number. NotificationPreference carries its enabled flags as
 * strings rather than bools, and UpdateBadgeReqBody does the same for FileViewedTime, so the
 * caller sets the text format.
 */
using System;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class NotificationReqBody
    {
        public string UserId { get; set; }
        public List<NotificationPreference> Preference { get; set; }
    }
       public class NotificationGetReqBody
    {
        public string UserId { get; set; }
    }

    public class NotificationPreference
    {
        public string Type { get; set; }
        public string PushEnabled { get; set; }
        public string TextEnabled { get; set; }
        public string EmailEnabled { get; set; }
    }

    public class UpdateBadgeReqBody
    {
        public string OrderRefId { get; set; }
        public string FileViewedTime { get; set; }
        public string ViewedTab { get; set; }

        public string MobileNumber { get; set; }
    }

    public class TotalBadgeCountReqBody
    {
        public string MobileNumber { get; set; }
    }
}
