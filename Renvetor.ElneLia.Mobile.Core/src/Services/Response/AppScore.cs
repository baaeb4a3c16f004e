/*
 * A score with its creation date, which is kept as a string rather than a DateTime.
 */
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class AppScore
{
    public int Score { get; set; }

    public string CreatedDate { get; set; }
}
