// Stand-in for the phone: how the window makes room for the soft keyboard.
namespace Android.Views
{
    [Flags]
    public enum SoftInput
    {
        AdjustResize = 0x10
    }
}
