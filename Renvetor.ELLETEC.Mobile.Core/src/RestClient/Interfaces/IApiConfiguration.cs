namespace Renvetor.ELLETEC.RestClient.Interfaces
{
    /// <summary>
    /// The API a client talks to, as handed to the URL rewrite provider.
    /// </summary>
    public interface IApiConfiguration
    {
    }
}
