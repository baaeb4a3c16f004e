namespace PowerSnap.Templates;

public partial class FullAccessView
{
    /// <summary>
    /// One full-access invite card; its commands reach the list's view model through fullaccessView.
    /// </summary>
    private object LoadAndroidItemTemplate()
    {
        return LoadInviteCardTemplate();
    }

    private object LoadIosItemTemplate()
    {
        return LoadInviteCardTemplate();
    }
}
