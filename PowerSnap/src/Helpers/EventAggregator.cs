using CommunityToolkit.Mvvm.Messaging;

namespace PowerSnap.Helpers;

/// <summary>
/// Publishes app events to their subscribers through the messenger.
/// </summary>
public static class EventAggregator
{
    public static Task PublishAsync<TEvent>(TEvent appEvent) where TEvent : class
    {
        WeakReferenceMessenger.Default.Send(appEvent);
        return Task.CompletedTask;
    }
}
