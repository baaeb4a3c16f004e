using Contact = Renvetor.ElneLia.Mobile.Models.Models.Contact;

namespace PowerSnap.Interfaces
{
    /// <summary>
    /// The device's address book (Platforms/ContactServiceDroid).
    /// </summary>
    public interface IContactsService
    {
        Task<IList<Contact>> RetrieveContactsAsync(CancellationToken? token = null);

        Task<bool> CheckContactPermissionStatus();
    }
}
