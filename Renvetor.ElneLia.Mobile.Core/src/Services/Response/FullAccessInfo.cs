/*
 * Describes one full-access invitation read from JSON and bound to UI. It follows the same
 * notifying pattern as the file-level invitation model but has no file, order or property-address
 * fields. Status, the agent details, InvitedDate, CircleColor and the four Show flags raise
 * PropertyChanged when set. InvitationId, InviteStatusRefId, InvitedDateTime and ReSendCount do
 * not, so changing them after binding leaves the view showing the old values. The Show flags go
 * through StringToBoolConverter and CircleColor through ColorConverter when JSON is read or
 * written.
 */
using System;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;
using Renvetor.ELLETEC.Core.Common.Json;
using Color = Microsoft.Maui.Graphics.Color;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class FullAccessInfo : INotifyPropertyChanged
{
    private string invitestatus;
    public int InvitationId { get; set; }

    public string InviteStatus
    {
        get { return invitestatus; }
        set
        {
            invitestatus = value;
            NotifyPropertyChanged(nameof(InviteStatus));
        }
    }

    private string invitedAgentName;
    public string InvitedAgentName
    {
        get { return invitedAgentName; }
        set
        {
            invitedAgentName = value;
            NotifyPropertyChanged(nameof(InvitedAgentName));
        }
    }

    private string invitedAgentEmail;
    public string InvitedAgentEmail
    {
        get { return invitedAgentEmail; }
        set
        {
            invitedAgentEmail = value;
            NotifyPropertyChanged(nameof(InvitedAgentEmail));
        }
    }

    private string invitedAgentMobileNumber;
    public string InvitedAgentMobileNumber
    {
        get { return invitedAgentMobileNumber; }
        set
        {
            invitedAgentMobileNumber = value;
            NotifyPropertyChanged(nameof(InvitedAgentMobileNumber));
        }
    }

    public int InviteStatusRefId { get; set; }

    /// <summary>
    /// Holds the text form of the invited date. It is independent of InvitedDateTime, and no code
    /// keeps the two in step.
    /// </summary>
    private string inviteddate;
    public string InvitedDate
    {
        get { return inviteddate; }
        set
        {
            inviteddate = value;
            NotifyPropertyChanged(nameof(InvitedDate));
        }
    }
    public DateTime InvitedDateTime { get; set; }

    private Color circleColor;

    [JsonConverter(typeof(ColorConverter))]
    public Color CircleColor
    {
        get { return circleColor; }
        set
        {
            circleColor = value;
            NotifyPropertyChanged(nameof(CircleColor));
        }
    }

    /// <summary>
    /// Each Show flag stays false when the JSON omits it, since the converter runs only for
    /// properties that are present.
    /// </summary>
    private bool showresendinvite;

    [JsonConverter(typeof(StringToBoolConverter))]
    public bool ShowResendInvite
    {
        get { return showresendinvite; }
        set
        {
            showresendinvite = value;
            NotifyPropertyChanged(nameof(ShowResendInvite));
        }
    }

    private bool showedit;

    [JsonConverter(typeof(StringToBoolConverter))]
    public bool ShowEdit
    {
        get { return showedit; }
        set
        {
            showedit = value;
            NotifyPropertyChanged(nameof(ShowEdit));
        }
    }


    private bool showrevoke;

    [JsonConverter(typeof(StringToBoolConverter))]
    public bool ShowRevoke
    {
        get { return showrevoke; }
        set
        {
            showrevoke = value;
            NotifyPropertyChanged(nameof(ShowRevoke));
        }
    }

    private bool showCard;

    [JsonConverter(typeof(StringToBoolConverter))]
    public bool ShowCard
    {
        get { return showCard; }
        set
        {
            showCard = value;
            NotifyPropertyChanged(nameof(ShowCard));
        }
    }
    public int ReSendCount { get; set; }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged only when a handler is attached. Every setter passes nameof its own
    /// property, so renaming a property keeps the event name in step with it.
    /// </summary>
    private void NotifyPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
