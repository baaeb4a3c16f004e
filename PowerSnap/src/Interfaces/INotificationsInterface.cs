namespace PowerSnap.Interfaces
{
    /// <summary>
    /// Whether the device lets the app show notifications (Platforms/NotificationsInterface).
    /// </summary>
    public interface INotificationsInterface
    {
        bool RegisteredForNotifications();
    }
}
