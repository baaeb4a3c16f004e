namespace Renvetor.ELLETEC.Core.Interface
{
    /// <summary>
    /// Marks the object that holds an app's cached session state.
    /// </summary>
    public interface IClientState
    {
    }
}
