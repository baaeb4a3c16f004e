/*
 * On iOS only, asks the view's scroll view to re-measure its layout whenever any of that scroll
 * view's properties changes.
 */
namespace PowerSnap.Templates;

using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

public partial class ContactsView : ContentView
{
    /// <summary>
    /// constructor.
    /// </summary>
    public ContactsView()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Reacts to every property change without checking which property changed, so a no-op on all
    /// platforms except iOS.
    /// </summary>
    private void ScrollVw_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            ((IView?)this.scrollVw)?.InvalidateMeasure();
        }
    }
}
