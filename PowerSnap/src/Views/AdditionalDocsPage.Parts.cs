using PowerSnap.Controls;
using PowerSnap.Templates;
using PowerSnap.ViewModels;

namespace PowerSnap.Views;

public partial class AdditionalDocsPage
{
    private AdditionalDocsPage AddDocsPageRef;
    private ScrollView ScrollVw;
    private BorderlessMaterialEntry SubjectTextFld;
    private Button SendButton;
    private BoxView boxview;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (BindingContext is AdditionalDocsPageViewModel vm)
            vm.OnScrollToBottom = animated => ScrollVw.ScrollToAsync(0, ScrollVw.ContentSize.Height, animated);
    }

    /// <summary>
    /// One attached document, whose cell reaches the page's view model through ParentContext.
    /// </summary>
    private object LoadAttachedDocCell()
    {
        return CreateAttachedDocTemplate().CreateContent();
    }

    /// <summary>
    /// One chosen recipient as a chip, whose cross reaches the page's view model through ParentContext.
    /// </summary>
    private object LoadContactChip()
    {
        var chip = new ContactChip();
        chip.SetBinding(ContactChip.ParentContextProperty, new Binding("BindingContext", source: AddDocsPageRef));
        return chip;
    }
}
