/*
 * Popup page that loads its XAML markup and binds it to a new filter view model.
 */
using Microsoft.Maui.Graphics;
using Renvetor.ELLETEC.Mobile.Core.Pages;
using Renvetor.ElneLia.Mobile.Shared.Helpers;
using Renvetor.ElneLia.Mobile.Shared.ViewModels.CustomPopupDrawer;
using Renvetor.ElneLia.Mobile.Shared.Resources.Languages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

public partial class FilterView : PopupPage
{
    public FilterView()
	{
        InitializeComponent();
        // Set after InitializeComponent, so markup bindings resolve against this per-instance view
        // model.
        BindingContext = new FilterViewModel();
    }
}
