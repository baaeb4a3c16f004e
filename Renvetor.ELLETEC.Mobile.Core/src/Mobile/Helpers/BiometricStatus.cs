namespace Renvetor.ELLETEC.Mobile.Core.Helpers
{
    /// <summary>
    /// Whether the user lets the app sign in with a fingerprint or face.
    /// </summary>
    public enum BiometricStatus
    {
        NotAllowed,
        Allowed
    }
}
