// Stand-in for the phone: the activity's window.
namespace Android.Views
{
    public class Window
    {
        public void SetSoftInputMode(SoftInput mode)
        {
            // The stand-in phone has no soft keyboard to make room for.
        }
    }
}
