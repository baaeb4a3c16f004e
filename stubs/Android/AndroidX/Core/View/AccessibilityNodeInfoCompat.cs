// Stand-in for the phone: what a view tells the accessibility services about itself.
namespace AndroidX.Core.View.Accessibility
{
    public class AccessibilityNodeInfoCompat
    {
        public string ViewIdResourceName { get; set; }
    }
}
