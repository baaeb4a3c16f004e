namespace Renvetor.ELLETEC.Core.Model
{
    /// <summary>
    /// A person the app knows: the signed-in user or a model that carries a name.
    /// </summary>
    public interface IMember
    {
        string FirstName { get; set; }

        string LastName { get; set; }
    }
}
