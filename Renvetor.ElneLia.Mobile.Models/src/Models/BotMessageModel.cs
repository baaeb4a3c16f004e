using System;
using System.Collections.Generic;
using Renvetor.ELLETEC.Mobile.Core.Models;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// One message of the start-order chat: the bot's text, its answer buttons, or a file the user sent.
    /// </summary>
    public class BotMessageModel : ModelBase
    {
        private bool _botContentVisibility;
        private bool _pdfRemoveVisibility = true;

        public string ActivityId { get; set; }
        public string Content { get; set; }
        public DateTime Time { get; set; }
        public bool ISent { get; set; }
        public string ContentType { get; set; }
        public List<ButtonClass> ButtonCollection { get; set; }
        public bool FileVisibility { get; set; }
        public string FileName { get; set; }
        public string AutomationId { get; set; }

        /// <summary>Whether a sent file can still be removed; it can until the order goes on.</summary>
        public bool PdfRemoveVisibility
        {
            get => _pdfRemoveVisibility;
            set
            {
                _pdfRemoveVisibility = value;
                RaisePropertyChanged(nameof(PdfRemoveVisibility));
            }
        }

        public bool BotContentVisibility
        {
            get => _botContentVisibility;
            set
            {
                _botContentVisibility = value;
                RaisePropertyChanged(nameof(BotContentVisibility));
            }
        }
    }
}
