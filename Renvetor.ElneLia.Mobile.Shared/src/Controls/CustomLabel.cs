/*
 * A Label that is never laid out narrower than a fixed 55 units.
 */
namespace Renvetor.ElneLia.Mobile.Shared.Controls;

public class CustomLabel : Label
{
    private readonly double width = 55;

    public CustomLabel()
    {
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        // A 40-unit allocation becomes 55 and also fixes WidthRequest at 55, while 80 passes
        // unchanged.
        if (width < this.width)
        {
            WidthRequest = this.width;
            width = this.width;
        }
        base.OnSizeAllocated(width, height);
    }
}
