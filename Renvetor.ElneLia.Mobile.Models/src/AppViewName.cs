namespace Renvetor.ElneLia.Mobile.Models
{
    /// <summary>
    /// The views that host the segment control (CustomSegmentControl.AppDisplayViewName).
    /// </summary>
    public enum AppViewName
    {
        DashBoardView
    }
}
