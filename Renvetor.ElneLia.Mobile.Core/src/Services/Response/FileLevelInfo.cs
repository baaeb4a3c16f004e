/*
 * Carries one invitation tied to a file, read from JSON and then bound to UI. InviteStatus, the
 * address and agent fields, InvitedDate, CircleColor and the four Show flags raise PropertyChanged
 * when set, so the view updates if they are reassigned after loading. InvitationId, FileId,
 * OrderRefNum, InvitedPropertyCityStateZip, InviteStatusRefId, InvitedDateTime and ReSendCount are
 * plain properties, and changing them later raises no event. The Show flags are read through
 * StringToBoolConverter and the colour through ColorConverter rather than the serializer's default
 * handling.
 */
using System;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;
using Renvetor.ELLETEC.Core.Common.Json;
using Color = Microsoft.Maui.Graphics.Color;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class FileLevelInfo : INotifyPropertyChanged
{
    /// <summary>
    /// The class declares no constructor, so this and the other string backing fields stay null
    /// until assigned or deserialized.
    /// </summary>
    private string invitestatus;
    public int InvitationId { get; set; }
    public int FileId { get; set; }

    public string InviteStatus
    {
        get { return invitestatus; }
        set
        {
            invitestatus = value;
            NotifyPropertyChanged(nameof(InviteStatus));
        }
    }

    public string OrderRefNum { get; set; }

    private string invitedPropertyAddress;
    public string InvitedPropertyAddress
    {
        get { return invitedPropertyAddress; }
        set
        {
            invitedPropertyAddress = value;
            NotifyPropertyChanged(nameof(InvitedPropertyAddress));
        }
    }
    public string InvitedPropertyCityStateZip { get; set; }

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

    private string invitedDate;
    public string InvitedDate
    {
        get { return invitedDate; }
        set
        {
            invitedDate = value;
            NotifyPropertyChanged(nameof(InvitedDate));
        }
    }
    /// <summary>
    /// No code links InvitedDateTime to the InvitedDate string. Setting one leaves the other
    /// unchanged, and only InvitedDate raises a change event.
    /// </summary>
    public DateTime InvitedDateTime { get; set; }

    /// <summary>
    /// Color is a reference type, so this field stays null until a value is assigned or read from
    /// JSON.
    /// </summary>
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

    private bool showresendinvite;

    /// <summary>
    /// The Show flags default to false when the JSON omits them, because a property's converter
    /// runs only when that property is present in the payload.
    /// </summary>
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
    /// Raises PropertyChanged for the named member only when at least one handler is attached.
    /// Setters call it on every assignment, whether or not the value changed.
    /// </summary>
    private void NotifyPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
