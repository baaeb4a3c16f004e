/*
 * Shows a message in a popup, raises CancelButtonEventHandler on cancel, and on tablets adds side
 * margins when the width changes.
 */
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;
public partial class MesaageExpandViewer:PopupPage
{
    public EventHandler CancelButtonEventHandler { get; set; }
    /// <summary>
    /// Last width seen; zero means no size allocated yet.
    /// </summary>
    double _width = 0;
    public MesaageExpandViewer(string msg)
	{
		InitializeComponent();
        BackgroundColor = Color.FromArgb("#80000000");
		lblshowfullMsg.Text = msg;
    }
    void CancelButton_Clicked(object sender, EventArgs e)
    {
        CancelButtonEventHandler?.Invoke(this, e);
    }
    protected override void OnSizeAllocated(double width, double height)
    {
        if (_width == 0)
        {
            _width = width;
        }
        else
        {
            if (_width != width)
            {
                _width = width;
                if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                {
                    // Pixels over density gives device-independent units, so 2048 px at density 2
                    // is 1024, times 0.25 gives 256 per side, truncated by the cast.
                    int result = (int)(DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density * 0.25);
                    parentPopupStack.Margin = new Thickness(result, 0, result, 0); 
                }
                base.OnSizeAllocated(width, height);
            }
        }
    }
}
