/*
 * Picks a chat cell layout for each BotMessageModel: sent messages get the file-upload cell when
 * FileVisibility is set, else the user cell, and all others get the bot cell.
 */
using Microsoft.Maui.Controls;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Shared.ChatBotTemplate
{
    public class ChatBotDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate MessageFromUserTemplate;
        private readonly DataTemplate MessageFromBotTemplate;
        private readonly DataTemplate MessageFileTemplate;

        public int Count { get; set; } = 0;

        /// <summary>
        /// Each template is built once and the same instance is returned on every selection.
        /// </summary>
        public ChatBotDataTemplateSelector()
        {
            MessageFromUserTemplate = new DataTemplate(typeof(SentByUserViewCell));
            MessageFromBotTemplate = new DataTemplate(typeof(SentByBotViewCell));
            MessageFileTemplate = new DataTemplate(typeof(FileUploadViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var messageVm = item as BotMessageModel;
            DataTemplate selected = null;
            // Items that are not a BotMessageModel, null included, get no template.
            if (messageVm == null)
                return null;

            if (messageVm.ISent)
            {
                if (messageVm.FileVisibility)
                    selected = MessageFileTemplate;
                else
                    selected = MessageFromUserTemplate;
            }
            else
            {
                selected = MessageFromBotTemplate;
                // Count rises on every bot-message selection, so re-rendered messages count again,
                // and nothing here resets it.
                Count++;
            }
            return selected;
        }
    }
}
