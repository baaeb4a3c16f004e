// Stand-in for the phone: the content resolver. It answers the contacts provider's phone and email tables from the
// stand-in phone's address book (contacts.json in stubs/Android).
using System.Text.Json;
using Android.Database;
using Android.Provider;

namespace Android.Content
{
    public class ContentResolver
    {
        private const int TypeMobile = 2;

        private const int TypeHome = 1;

        private static readonly Lazy<List<PhoneContact>> AddressBook = new Lazy<List<PhoneContact>>(LoadAddressBook);

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var isPhone = uri.Equals(ContactsContract.CommonDataKinds.Phone.ContentUri);
            if (!isPhone && !uri.Equals(ContactsContract.CommonDataKinds.Email.ContentUri))
                throw new ArgumentException("Unknown URI " + uri);

            // Each row of the phone or email table is one number or address of a contact; "data1" holds it.
            var rows = AddressBook.Value
                .SelectMany((contact, index) => (isPhone ? contact.Phones : contact.Emails).Select(data => (contact, id: index + 1, data)));
            if (sortOrder != null && sortOrder.StartsWith(ContactsContract.Contacts.InterfaceConsts.DisplayNamePrimary))
                rows = rows.OrderBy(entry => entry.contact.Name, StringComparer.OrdinalIgnoreCase);

            var cursor = new MatrixCursor(projection);
            foreach (var (contact, id, data) in rows)
            {
                cursor.AddRow(projection.Select(column => column switch
                {
                    "contact_id" => (object)id,
                    "display_name" => contact.Name,
                    "data1" => data,
                    "data2" => isPhone ? TypeMobile : TypeHome,
                    _ => null
                }).ToArray());
            }
            return cursor;
        }

        private static List<PhoneContact> LoadAddressBook()
        {
            using var stream = typeof(ContentResolver).Assembly.GetManifestResourceStream("Android.StandIn.contacts.json");
            return JsonSerializer.Deserialize<List<PhoneContact>>(stream, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }

        private sealed class PhoneContact
        {
            public string Name { get; set; }

            public List<string> Phones { get; set; } = new List<string>();

            public List<string> Emails { get; set; } = new List<string>();
        }
    }
}
