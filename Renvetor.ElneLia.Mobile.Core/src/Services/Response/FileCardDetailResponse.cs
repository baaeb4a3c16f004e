/*
 * File card detail response; JsonPropertyName maps the JSON keys FileDetail, Contacts, Tasks and
 * Messages onto properties with different names.
 */
using System.Text.Json.Serialization;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class FileCardDetailResponse
{
    [JsonPropertyName("FileDetail")]
    public  FileDetail  FileDetailInfo { get; set; }

    [JsonPropertyName("Contacts")]
    public  FileContacts  FileContactInfo { get; set; }

    [JsonPropertyName("Tasks")]
    public  List<Tasks>  FileTaskInfo { get; set; }

    /// <summary>
    /// The three counts and the viewed time are strings, so any numeric or date use needs parsing.
    /// </summary>
    public  string  DocumentCount { get; set; }

    public  string  ProgressCount { get; set; }

    public  string  MessageCount { get; set; }

    public  string  FileDetailViewedTime { get; set; }

    [JsonPropertyName("Messages")]
    public  List<FileMessages>  FileMessageInfo { get; set; }
}
