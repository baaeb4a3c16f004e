/*
 * Chooses a cell template per list item: EmailContactModel items get the contacts template, every
 * other item gets the optional calculation template.
 */
using Microsoft.Maui.Controls;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer
{
    public class CalcOptionalDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CalcOptionalCellTemplate { get; set; }
        public DataTemplate ContactsCellTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The exact type match means subclasses of EmailContactModel fall back to
            // CalcOptionalCellTemplate.
            return item.GetType() == typeof(EmailContactModel)? ContactsCellTemplate : CalcOptionalCellTemplate;
        }
    }
}
