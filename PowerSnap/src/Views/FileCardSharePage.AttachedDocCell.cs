using Microsoft.Maui.Controls;

namespace PowerSnap.Views;

public partial class FileCardSharePage : Infrastructure.BaseContentPage
{
    /// <summary>
    /// One attached document, whose cell reaches the page's view model through ParentContext.
    /// </summary>
    private object LoadAttachedDocCell()
    {
        DataTemplate selectedTemplate = new(() =>
        {
            var cell = new Templates.AttachedDocCell();
            // A templated cell's own context is its document, so the page's context arrives
            // through this property.
            cell.SetBinding(Templates.AttachedDocCell.ParentContextProperty, new Binding("BindingContext", source: FileCardSharePageView));
            return cell;
        });
        return selectedTemplate.CreateContent();
    }
}
