namespace Renvetor.ELLETEC.RestClient.Helpers
{
    /// <summary>
    /// Kind of error a ServiceResponse carries.
    /// </summary>
    public enum ServiceErrorType
    {
        None = 0,
        NotApplicable = 1
    }
}
