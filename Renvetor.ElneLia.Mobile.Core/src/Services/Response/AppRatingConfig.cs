/*
 * Survey settings from the server: an enable flag, timing values, display text, and three score
 * bands (detractors, passives and promoters), each paired with its own question.
 */
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class AppRatingConfig
{
    public bool SurveyEnabled { get; set; }

    public int FirstSurvey { get; set; }
    
    public int SurveyAcceptedInterval { get; set; }
    
    public int SurveyDeclinedInterval { get; set; }

    public string ProductName { get; set; }

    public string TitleText { get; set; }

    public AppRange DetractorsRange { get; set; }

    public AppRange PassivesRange { get; set; }

    public AppRange PromotersRange { get; set; }

    public string DetractorsQuestion { get; set; }

    public string PassivesQuestion { get; set; }

    public string PromotersQuestion { get; set; }

    public string TextBoxPlaceholder { get; set; }
    
    public string ThankYouMessage { get; set; }
}

/// <summary>
/// A score band given as two plain integers, From and To, with no checks on their values.
/// </summary>
public class AppRange
{
    public int From { get; set; }
    public int To { get; set; }
}
