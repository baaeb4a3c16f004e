namespace PowerSnap.Helpers
{
    /// <summary>
    /// The dashboard's first filter texts, before the saved filters are read.
    /// </summary>
    public static class ElneLiaStrings
    {
        public const string Today = "Today";
        public const string MyFiles = "My Files";
    }
}
