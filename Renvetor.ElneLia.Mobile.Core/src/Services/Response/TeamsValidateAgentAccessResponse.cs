/*
 * Access check result: IsValidInvite is a bool read through StringToBoolConverter, with a message
 * string alongside it.
 */
using Renvetor.ELLETEC.Core.Common.Json;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class TeamsValidateAgentAccessResponse
{
    [JsonConverter(typeof(StringToBoolConverter))]
    public bool IsValidInvite { get; set; }
    public string ResponseMessage { get; set; }
}
