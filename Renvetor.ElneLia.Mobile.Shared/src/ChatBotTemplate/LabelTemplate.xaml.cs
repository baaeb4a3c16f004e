/*
 * Code-behind for a content view whose XAML is compiled at build time; construction only loads
 * that markup.
 */
namespace Renvetor.ElneLia.Mobile.Shared.ChatBotTemplate;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class LabelTemplate : global::Microsoft.Maui.Controls.ContentView
{
	public LabelTemplate()
	{
		// Builds the XAML-declared child elements, so they exist only after this call.
		InitializeComponent();
	}
}
