using Microsoft.Maui.Controls.Xaml;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FilterView
{   
  public FilterView()
	{
		// Builds the page from its XAML; named elements and bindings exist only after this runs.
		InitializeComponent();
	}

  ///<summary>
  ///Added as a workaround for known .NET maui bug: https://github.com/dotnet/maui/issues/14661.
  ///Returning true disables the gesture passthrough on a popup page.
  ///</summary>
  protected override bool ShouldExpectEndTouch()
	 { return true; }
}
