// Stand-in server: an invite from an agent (inviter) to a teammate (invitee), for all the inviter's files or one file.
namespace PowerSnap.StandInServer;

public class TeamInvite
{
    public int Id { get; set; }

    public string InviterUserId { get; set; }

    public string InviterName { get; set; }

    public string InviterPhone { get; set; }

    public string InviteeName { get; set; }

    public string InviteeEmail { get; set; }

    public string InviteePhone { get; set; }

    public bool IsFullAccess { get; set; }

    public int FileId { get; set; }

    public string OrderRefNumber { get; set; }

    public string PropertyAddress { get; set; }

    public string PropertyCityStateZip { get; set; }

    /// <summary>
    /// Pending, Accepted, Declined, Revoked or Expired.
    /// </summary>
    public string Status { get; set; } = "Pending";

    public DateTime InvitedAt { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Set when the invitee asks to be reminded tomorrow; the invite isn't offered again before then.
    /// </summary>
    public DateTime? PostponedUntil { get; set; }

    public int ReSendCount { get; set; }
}
