/*
 * A Frame that sets its Visual to the default, overriding any Visual it would inherit from its
 * parents.
 */
using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

public class MaterialFrame : Frame
{
    public MaterialFrame()
    {
        Visual = VisualMarker.Default;
    }
}
