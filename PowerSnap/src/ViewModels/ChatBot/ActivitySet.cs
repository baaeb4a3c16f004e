/*
 * Holds one batch of chat activities and a watermark string, mapped to the JSON names "activities"
 * and "watermark". System.Text.Json builds it through the marked constructor, whose optional
 * parameters default to null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PowerSnap.ViewModels.ChatBot;

public class ActivitySet
{
    [JsonPropertyName("activities")]
    public List<Activity> Activities { get; set; }

    [JsonPropertyName("watermark")]
    public string Watermark { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActivitySet"/> class.
    /// </summary>
    [JsonConstructor]
    public ActivitySet(List<Activity> activities = default(List<Activity>), string watermark = default(string))
    {
        var activitiesLocal = activities;
        var watermarkLocal = watermark;
        this.Activities = activitiesLocal;
        this.Watermark = watermarkLocal;
    }
}
