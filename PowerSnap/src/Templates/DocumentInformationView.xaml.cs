using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System.ComponentModel;

namespace PowerSnap.Templates;

public partial class DocumentInformationView : ContentView
{
	public DocumentInformationView()
	{
		// Creates ScrollVw and attaches its PropertyChanged handler.
		InitializeComponent();
	}

    /// <summary>
    /// Fixes the issue when you have scrollable elements in the view, at runtime, or when elements are added dynamically.
    /// This makes no sense, but it works on iOS - there is no reported fix
    /// </summary>
    private void ScrollVw_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Runs on every ScrollView property change, so other platforms skip the forced re-measure
        // entirely.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            (ScrollVw as IView)?.InvalidateMeasure();
        }
    }
}
