// Stand-in for the phone: notification channel importance.
namespace Android.App
{
    public enum NotificationImportance
    {
        Default = 3
    }
}
