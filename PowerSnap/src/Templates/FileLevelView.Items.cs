namespace PowerSnap.Templates;

public partial class FileLevelView
{
    private sealed partial class InviteCardTemplate
    {
        /// <summary>
        /// The views above the card, nearest first; resources and names are looked up through them.
        /// </summary>
        internal object[] parentValues;
    }

    /// <summary>
    /// One file-level invite card; its commands reach the list's view model through "filelevelView".
    /// </summary>
    private object CreateAndroidFileLevelItem()
    {
        return new InviteCardTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
    }

    private object CreateiOSFileLevelItem()
    {
        return new InviteCardTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
    }
}
