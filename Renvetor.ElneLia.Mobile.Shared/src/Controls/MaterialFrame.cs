/*
 * A Frame that sets its Visual to the default marker.
 */
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls;

public class MaterialFrame : Frame
{
    public MaterialFrame()
    {
        Visual = VisualMarker.Default;
    }
}
