namespace Renvetor.ELLETEC.RestClient.Infrastructure
{
    /// <summary>
    /// Outcome of a service call. The callers spell the same outcome several ways (Success, OK, Ok,
    /// Successful; Error, Failure, Failed, Fail), so each spelling shares its outcome's value and a
    /// status set under one name compares equal when read under another.
    /// </summary>
    public enum ServiceStatus
    {
        Success = 0,
        OK = Success,
        Ok = Success,
        Successful = Success,
        Error = 1,
        Failure = Error,
        Failed = Error,
        Fail = Error,
        InvalidOrNoNetwork = 2
    }
}
