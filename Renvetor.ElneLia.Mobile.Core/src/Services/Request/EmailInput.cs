using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

/// <summary>
/// The input data of a document or file mail: recipient, subject and text, with the documents and tasks it lists.
/// </summary>
public class EmailInput
{
    public string FirstCallFlag { get; set; }

    public string UserCode { get; set; }

    public string Email { get; set; }

    public string Subject { get; set; }

    public string DefaultSub { get; set; }

    public string Body { get; set; }

    public string DocumentUrl { get; set; }

    public string PropertyAddress { get; set; }

    public List<DocInfo> Documents { get; set; }

    public int DocumentCount { get; set; }

    public List<Tasks> Tasks { get; set; }

    public int TaskCount { get; set; }

    public UserInfoForEmail UserData { get; set; }
}
