/*
 * Chooses a MAUI row template for each bound item, using the multi-row template when its SubItems
 * collection is present and the single-row template otherwise.
 */
using Microsoft.Maui.Controls;
using Renvetor.ElneLia.Mobile.Models.Models;
using static Microsoft.Maui.Controls.VisualStateManager;

namespace PowerSnap.Template;

public class OutputRowDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate CalculatorOutputSingleRow { get; set; }
    public DataTemplate CalculatorOutputMultiRow { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        var sectionItem = (SectionItems)item;
        // An empty but non-null SubItems still selects the multi-row template.
        if (sectionItem.SubItems != null)
            return CalculatorOutputMultiRow;

        return CalculatorOutputSingleRow;
    }

}
