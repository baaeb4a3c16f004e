/*
 * Carries a set of suggested card actions and the recipients they are addressed to, serialized
 * under the JSON names "to" and "actions". Both default to null when not passed.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PowerSnap.ViewModels.ChatBot;

public class SuggestedActions
{
    [JsonPropertyName("to")]
    public IList<string> To { get; set; }

    [JsonPropertyName("actions")]
    public IList<CardAction> Actions { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SuggestedActions"/> class.
    /// </summary>
    public SuggestedActions(IList<string> to = default(IList<string>), IList<CardAction> actions = default(IList<CardAction>))
    {
        this.To = to;
        this.Actions = actions;
    }
}
