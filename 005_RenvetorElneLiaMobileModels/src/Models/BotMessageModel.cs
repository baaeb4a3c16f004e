using System;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// One message of the chat bot conversation: sent by the user (ISent) or by the bot, shown as a label,
    /// buttons, a picker or a file.
    /// </summary>
    public class BotMessageModel
    {
        public string ActivityId { get; set; }

        public string Content { get; set; }

        public DateTime Time { get; set; }

        public bool ISent { get; set; }

        public string ContentType { get; set; }

        public List<ButtonClass> ButtonCollection { get; set; }

        public bool BotContentVisibility { get; set; }

        public bool FileVisibility { get; set; }

        public string FileName { get; set; }

        public string AutomationId { get; set; }
    }
}
