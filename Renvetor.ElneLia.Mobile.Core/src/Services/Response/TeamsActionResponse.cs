/*
 * Action result in which DoRevoke is a bool read through StringToBoolConverter instead of the
 * default bool handling.
 */
using Renvetor.ELLETEC.Core.Common.Json;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class TeamsActionResponse
{
    public string Status { get; set; }

    [JsonConverter(typeof(StringToBoolConverter))]
    public bool DoRevoke { get; set; }

    public string ValidationMessage { get; set; }
}
