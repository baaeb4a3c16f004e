/*
 * A Grid subclass whose empty constructor adds nothing beyond Grid's own layout behavior.
 */
using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

public class KeyboardView : Grid
{
    public KeyboardView()
    {
    }
}
