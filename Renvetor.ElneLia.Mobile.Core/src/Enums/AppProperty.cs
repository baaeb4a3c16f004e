namespace Renvetor.ElneLia.Mobile.Core.Enums
{
    /// <summary>
    /// Keys of the values the app cache stores on their own, beside the client state.
    /// </summary>
    public enum AppProperty
    {
        CommissionFieldsSaved
    }
}
