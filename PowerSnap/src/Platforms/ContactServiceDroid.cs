using Android;
using Android.OS;
using Android.Provider;
using PowerSnap.Helpers;
using PowerSnap.Interfaces;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models.Models;
using Renvetor.ElneLia.Mobile.Shared.Helpers;
using System.Text.RegularExpressions;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Contact = Renvetor.ElneLia.Mobile.Models.Models.Contact;

namespace PowerSnap.Platforms
{
    public class ContactServiceDroid : IContactsService
    {
        /// <summary>
        /// The request contacts
        /// </summary>
        public const int RequestContacts = 1239;

        /// <summary>
        /// Gets the application popup service.
        /// </summary>
        /// <value>
        /// The application popup service.
        /// </value>
        protected static IPopupInputService AppPopupInputService { get => ServiceHelper.GetService<IPopupInputService>(); }

        /// <summary>
        /// The projection
        /// </summary>
        private static readonly string[] Projection = new string[] { ContactsContract.CommonDataKinds.Phone.InterfaceConsts.ContactId,
            ContactsContract.Contacts.InterfaceConsts.DisplayNamePrimary,
            ContactsContract.CommonDataKinds.Phone.Number,ContactsContract.CommonDataKinds.Email.Address,
            ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Type,
            ContactsContract.CommonDataKinds.Email.InterfaceConsts.Type  };

        /// <summary>
        /// Requests the permissions asynchronous.
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> RequestPermissionAsync()
        {
            var canReadContacts = await Permissions.CheckStatusAsync<Permissions.ContactsRead>();
            var permissionvalue = await AppPropertyHelpers.GetValueFromSecureStorage("ContactsPermission");
            if (permissionvalue != PermissionStatus.Denied.ToString())
            {
                canReadContacts = await PermissionHelper.GetContactsStatus();
                await AppPropertyHelpers.SetValueToSecureStorage("ContactsPermission", canReadContacts.ToString());
            }
            else if (canReadContacts != PermissionStatus.Granted)
            {
                await AppPopupInputService.ShowMessageOkAlertPopup("Access Denied!", "You have denied access contact permissions earlier. Please navigate to app settings and enable it", "OK", null, true);
            }
            var granted = canReadContacts == PermissionStatus.Granted;
            return granted;
        }

        /// <summary>
        /// Retrieves the contacts asynchronous.
        /// </summary>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// System.Threading.Tasks.Task`1[System.Collections.Generic.IList`1[Renvetor.ElneLia.Mobile.Models.Models.Contact]].
        /// </returns>
        public async Task<IList<Contact>?> RetrieveContactsAsync(CancellationToken? token = null)
        {
            try
            {
                if (token == null)
                {
                    token = CancellationToken.None;
                }
                var tks = new TaskCompletionSource<IList<Contact>?>();
                token.Value.Register(() =>
                    {
                        tks.TrySetCanceled();
                    });
                var loaderContactsTsk = LoadContactsAsync();
                var task = await Task.WhenAny(loaderContactsTsk, tks.Task);
                var contacts = await task;
                return contacts;
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// Loads the contacts asynchronous.
        /// </summary>
        /// <returns>System.Threading.Tasks.Task&lt;System.Collections.Generic.IList&lt;Renvetor.ElneLia.Mobile.Models.Models.Contact&gt;&gt;.</returns>
        private static async Task<IList<Contact>?> LoadContactsAsync()
        {
            try
            {
                IList<Contact> contactsEmail = new List<Contact>();

                IList<Contact> contactsPhone = new List<Contact>();
                IList<Contact> contacts = new List<Contact>();

                var hasPermission = await RequestPermissionAsync();

                if (hasPermission)
                {
                    var ctx = Android.App.Application.Context;

                    await Task.Run(() =>
                    {
                        var phones = ctx.ApplicationContext.ContentResolver.Query(ContactsContract.CommonDataKinds.Phone.ContentUri,
                                                                                     Projection,
                                                                                     null,
                                                                                     null,
                                                                                     $"{ContactsContract.Contacts.InterfaceConsts.DisplayNamePrimary} ASC");

                        if (phones.Count > 0)
                        {
                            contactsPhone = CreateContact(phones, "Phone");
                        }

                        var emails = ctx.ApplicationContext.ContentResolver.Query(ContactsContract.CommonDataKinds.Email.ContentUri,
                                                                        Projection,
                                                                        null,
                                                                        null,
                                                                        $"{ContactsContract.Contacts.InterfaceConsts.DisplayNamePrimary} ASC");

                        if (emails.Count > 0)
                        {
                            contactsEmail = CreateContact(emails, "Email");
                        }
                    });

                    contacts = contactsPhone.Concat(contactsEmail).ToList();
                }
                return contacts;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates the contact.
        /// </summary>
        /// <param name="cursor">The cursor.</param>
        /// <param name="typeofcontact">The typeofcontact.</param>
        /// <returns>List&lt;Contact&gt;.</returns>
        private static List<Contact> CreateContact(Android.Database.ICursor cursor, string typeofcontact)
        {
            var contacts = new List<Contact>();
            try
            {
                int nameColumn = cursor.GetColumnIndex(ContactsContract.Contacts.InterfaceConsts.DisplayNamePrimary);
                int phoneNumberColumn = cursor.GetColumnIndex(ContactsContract.CommonDataKinds.Phone.Number);
                int EmailIdColumn = cursor.GetColumnIndex(ContactsContract.CommonDataKinds.Email.Address);
                int PhoneTypeumColumn = cursor.GetColumnIndex(ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Type);
                int EmailTypeumColumn = cursor.GetColumnIndex(ContactsContract.CommonDataKinds.Email.InterfaceConsts.Type);
                while (cursor.MoveToNext())
                {
                    string name = cursor.GetString(nameColumn);
                    string[] phoneNumber;
                    string[] EmailIdNumber;
                    int PHTypeNumber = cursor.GetInt(PhoneTypeumColumn);
                    int EMTypeNumber = cursor.GetInt(EmailTypeumColumn);
                    if (typeofcontact.Equals("Phone"))
                    {
                        phoneNumber = new[] { cursor.GetString(phoneNumberColumn) };
                        var phoneContact = new Contact
                        {
                            Name = name,
                            PhoneNumbers = phoneNumber,
                            Contacttype = PHTypeNumber
                        };
                        //ONE TIME FIX TO CLEANUP NON DIGITS FROM PHONENUMBERS (BEGIN) 
                        var phoneNo = Regex.Replace(phoneContact.PhoneNumbers.FirstOrDefault(), "[^0-9]+", "", RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (!string.IsNullOrWhiteSpace(phoneContact.Name) && phoneContact.PhoneNumbers.Length > 0 && phoneNo.Length == 10)
                        //ONE TIME FIX TO CLEANUP NON DIGITS FROM PHONENUMBERS (END) 
                        {
                            contacts.Add(phoneContact);
                        }
                    }
                    else
                    {
                        EmailIdNumber = new[] { cursor.GetString(EmailIdColumn) };

                        var emailContact = new Contact
                        {
                            Name = name,
                            Emails = EmailIdNumber,
                            Contacttype = EMTypeNumber
                        };

                        if (!string.IsNullOrWhiteSpace(emailContact.Name) && emailContact.Emails.Length > 0)
                        {
                            contacts.Add(emailContact);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                cursor.Close();
            }
            return contacts;
        }

        /// <summary>
        /// Checks the contact permission status.
        /// </summary>
        /// <returns>System.Threading.Tasks.Task&lt;System.Boolean&gt;.</returns>
        public async Task<bool> CheckContactPermissionStatus()
        {
            var status = await RequestPermissionAsync();
            return status;
        }
    }
}
