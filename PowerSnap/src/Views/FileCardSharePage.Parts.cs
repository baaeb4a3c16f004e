using PowerSnap.Templates;
using PowerSnap.ViewModels;

namespace PowerSnap.Views;

public partial class FileCardSharePage
{
    /// <summary>
    /// The page's view model, from the Locator.
    /// </summary>
    private FileCardSharePageViewModel Viewmodel => BindingContext as FileCardSharePageViewModel;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (Viewmodel == null)
            return;

        Viewmodel.OnScrollToBottom = animated => ScrollVw.ScrollToAsync(0, ScrollVw.ContentSize.Height, animated);
        Viewmodel.OnPageLoad();
    }

    /// <summary>
    /// One chosen recipient as a chip, whose cross reaches the page's view model through ParentContext.
    /// </summary>
    private object LoadContactChip()
    {
        var chip = new ContactChip();
        chip.SetBinding(ContactChip.ParentContextProperty, new Binding("BindingContext", source: FileCardSharePageView));
        return chip;
    }
}
