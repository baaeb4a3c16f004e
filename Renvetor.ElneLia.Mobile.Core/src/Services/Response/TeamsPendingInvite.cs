/*
 * Represents a pending team invitation. InvitationId, InvitingAgentName and IsFullAccess come from
 * JSON, while InviteShown and InviteClosed are marked JsonIgnore and hold client-side display
 * state that raises PropertyChanged when set.
 */
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class TeamsPendingInvite : INotifyPropertyChanged
{
    public int InvitationId { get; set; }
    public string InvitingAgentName { get; set; }
    public bool IsFullAccess { get; set; }

    [JsonIgnore]
    private bool inviteShown;
    [JsonIgnore]
    public bool InviteShown
    {
        get { return inviteShown; }
        set
        {
            inviteShown = value;
            NotifyPropertyChanged(nameof(InviteShown));
        }
    }

    [JsonIgnore]
    private bool inviteClosed;
    [JsonIgnore]
    public bool InviteClosed
    {
        get { return inviteClosed; }
        set
        {
            inviteClosed = value;
            NotifyPropertyChanged(nameof(InviteClosed));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Does nothing when no handler is attached. Setters call it on each assignment, so setting
    /// InviteShown or InviteClosed to its current value still notifies.
    /// </summary>
    private void NotifyPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
