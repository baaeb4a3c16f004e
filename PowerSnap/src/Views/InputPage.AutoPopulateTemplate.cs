/*
 * Creates the address auto-populate control and binds its context, commands and search text to the
 * view model of the element that hosts it.
 */
using Microsoft.Maui.Controls;
using PowerSnap.Infrastructure;
using PowerSnap.Templates;

namespace PowerSnap.Views;

public partial class InputPage : BaseContentPage
{
    private object LoadAutoPopulateTemplate()
    {
        var parentTemplate = new AutoPopulateTemplate();
        // An existing StyleId is kept; only an unset one gets this default.
        if (parentTemplate.StyleId == null)
        {
            parentTemplate.StyleId = "ParentTemplate";
        }

        parentTemplate.SetBinding(AutoPopulateTemplate.ParentContextProperty,
            new Binding("BindingContext", source: this));
        // These paths start at the template, so they resolve only once it has a parent.
        parentTemplate.SetBinding(AutoPopulateTemplate.GetPropertyTaxCommandProperty,
            new Binding("Parent.BindingContext.GetPropertyTaxCommand", source: parentTemplate));
        parentTemplate.SetBinding(AutoPopulateTemplate.PropertyAddressSelectedCommandProperty,
            new Binding("Parent.BindingContext.PropertyAddressSelectedCommand", source: parentTemplate));
        parentTemplate.SetBinding(AutoPopulateTemplate.CommandProperty,
            new Binding("Parent.BindingContext.PropertyTextChangeCommand", source: parentTemplate));
        // Two-way, so typed text flows back into PropertySearchText.
        parentTemplate.SetBinding(AutoPopulateTemplate.SearchTextProperty,
            new Binding("Parent.BindingContext.PropertySearchText", BindingMode.TwoWay, source: parentTemplate));

        return parentTemplate;
    }
}
