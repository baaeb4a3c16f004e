/*
 * Runs a two-step rating prompt: the user first picks a 0–10 score on a slider, then answers a
 * follow-up question chosen by the score's band and may type feedback. The constructor loads the
 * title and placeholder from the rating config, builds the eleven score chips and wires the
 * commands. Each slider move rebuilds the chip list and recolours the two end labels. Send first
 * switches from the score step to the feedback step, and a later Send or Dismiss submits the
 * score. On success it stores the result on App.AppRatingConfigDetail and tracks an event.
 */
using System.Windows.Input;
using Microsoft.Maui.Graphics;
using PowerSnap.Helpers;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Color = Microsoft.Maui.Graphics.Color;

namespace PowerSnap.ViewModels;

public class AppRatingViewModel : ViewModelBase
{
    #region Private Variables

    /// <summary>
    /// Grey used for unselected chips and for an inactive end label.
    /// </summary>
    private readonly Color disableColor = Color.FromArgb("#d3d3d3");

    /// <summary>
    /// Read from the application resource dictionary when the instance is built, so that resource
    /// must exist first; it marks the selected chip and the active end label.
    /// </summary>
    private readonly Color backgroundColor =
        Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());

    private Color _likelyColor;
    private Color _exLikelyColor;
    private List<AppRatingScore> _scoreRange;
    private string _appRatingTitleText;
    /// <summary>
    /// True while on the score step; SendAppRatingDetails sets it false to move to the feedback
    /// step.
    /// </summary>
    private bool _isScore = true;
    private double _appRatingScore;
    private bool _isSendButtonEnabled;
    private string _feedbackText;
    private string _feedbackPlaceholderText;
    #endregion

    #region Properties

    public ICommand SendCommand { get; }
    public ICommand SliderValueChangeCommand { get; }
    public ICommand FeedbackTextChanged { get; }
    public ICommand DismissCommand { get; }
    public List<AppRatingScore> ScoreRange
    {
        get => _scoreRange;
        set => SetProperty(ref _scoreRange, value);
    }

    public string AppRatingTitleText
    {
        get => _appRatingTitleText;
        set => SetProperty(ref _appRatingTitleText, value, nameof(AppRatingTitleText));
    }

    public bool IsScore
    {
        get => _isScore;
        set => SetProperty(ref _isScore, value);
    }

    public Color LikelyColor
    {
        get => _likelyColor;
        set
        {
            if (Equals(_likelyColor, value))
            {
                return;
            }

            _likelyColor = value;

            RaisePropertyChanged(); ;
        }
    }

    public Color ExLikelyColor
    {
        get => _exLikelyColor;
        set
        {
            if (Equals(_exLikelyColor, value))
            {
                return;
            }

            _exLikelyColor = value;

            RaisePropertyChanged(); ;
        }
    }

    public double AppRatingScore
    {
        get
        {
            return _appRatingScore;
        }
        set => SetProperty(ref _appRatingScore, value);
    }

    public bool IsSendButtonEnabled
    {
        get
        {
            return _isSendButtonEnabled;
        }
        set => SetProperty(ref _isSendButtonEnabled, value);
    }

    public string FeedbackText
    {
        get => _feedbackText;
        set => SetProperty(ref _feedbackText, value, nameof(FeedbackText));
    }

    public string FeedbackPlaceholderText
    {
        get => _feedbackPlaceholderText;
        set => SetProperty(ref _feedbackPlaceholderText, value, nameof(FeedbackPlaceholderText));
    }

    #endregion

    #region Constructor

    public AppRatingViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
    {
        // Each text awaits GetAppRatingConfigDetail in its own task, and the constructor blocks on
        // Result until it finishes; a null detail leaves the text null.
        AppRatingTitleText = Task.Run(async () =>
        {
            var appRatingConfigDetail = await GetAppRatingConfigDetail();
            return appRatingConfigDetail?.AppRatingConfig.TitleText;
        }).Result;

        FeedbackPlaceholderText = Task.Run(async () =>
        {
            var appRatingConfigDetail = await GetAppRatingConfigDetail();
            return appRatingConfigDetail?.AppRatingConfig.TextBoxPlaceholder;
        }).Result;

        SendCommand = new Command(() =>
        {
            SendAppRatingDetails();
        });
        SliderValueChangeCommand = new Command<double>(SliderValueChanged);
        FeedbackTextChanged = new Command<string>(FeedbackTextChange);
        DismissCommand = new Command(() =>
        {
            SendAppRatingDetails(true);
        });

        // Send stays off until a nonzero score is picked or feedback text is entered.
        IsSendButtonEnabled = false;

        ScoreRange = InitializeAppRatingScore();

        // Same label colours as the score-0 branch of SliderValueChanged.
        LikelyColor = backgroundColor;
        ExLikelyColor = disableColor;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Builds entries "0" to "10", each grey at size 20; a fresh list is returned so callers can
    /// change one entry and reassign ScoreRange.
    /// </summary>
    private List<AppRatingScore> InitializeAppRatingScore()
    {
        var scoreRange = new List<AppRatingScore>();

        for (int i = 0; i <= 10; i++)
        {
            scoreRange.Add(new AppRatingScore
            {
                Score = i.ToString(),
                Color = disableColor,
                ScoreSize = 20
            });
        }

        return scoreRange;
    }

    /// <summary>
    /// Async void, so any failure is caught and logged here rather than reaching the command.
    /// </summary>
    private async void SendAppRatingDetails(bool isDismiss = false)
    {
        try
        {
            if (IsScore)
            {
                // Dismiss on the score step closes without saving or submitting.
                if (isDismiss)
                {
                    return;
                }

                IsScore = false;

                // The title switches to the question for the band of the current score.
                AppRatingTitleText = GetAppRatingTitleText(await GetAppRatingConfigDetail());

                IsSendButtonEnabled = false;

                AppStorageHelper.SaveAppRatingValue(_services, false);

                return;
            }

            // AppRatingScore is already a whole number from SliderValueChanged, so the conversion
            // does not change it.
            var responseData = await _services.AppRatingService.SubmitUserResponse(
              _services, Convert.ToInt32(this.AppRatingScore), FeedbackText, App.DeviceDensity, App.DeviceType, GetDeviceId());

            // On a non-success status it returns before tracking or saving, with IsScore still
            // false, so Send can be pressed again.
            if (responseData.Status == ServiceStatus.Success)
            {
                var appRatingData = App.AppRatingConfigDetail;

                // AppScore may be absent in the loaded config, so it is created before the score
                // and date are written.
                if (appRatingData.AppScore == null)
                {
                    appRatingData.AppScore = new AppScore();
                }

                App.AppRatingConfigDetail.AppScore.Score = Convert.ToInt32(this.AppRatingScore);

                App.AppRatingConfigDetail.AppScore.CreatedDate = GetEstDateTime().ToString();
            }
            else
            {
                return;
            }


            // The feedback text is added to the event message only when some was entered.
            if (string.IsNullOrEmpty(FeedbackText))
            {
                TrackEventDetails("AppRating_Submited",
                   "App Rating Feed Back Text Submitted Score: " + this.AppRatingScore.ToString(), "user_id", _services.AppCache.State.UserInfo.UserId);
            }
            else
            {
                TrackEventDetails("AppRating_Submited",
                    "App Rating Feed Back Text Submitted Score: " + this.AppRatingScore.ToString() + "FeedBack" + FeedbackText, "user_id", _services.AppCache.State.UserInfo.UserId);
            }

            AppStorageHelper.SaveAppRatingValue(_services, false);
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// Checks the promoters range first, then passives, both inclusive, and otherwise uses the
    /// detractors question. For example, with promoters set to 9–10, a score of 9 picks the
    /// promoters question. A null config makes both comparisons false, giving a null title. The
    /// result is also assigned to AppRatingTitleText.
    /// </summary>
    public string GetAppRatingTitleText(AppRatingConfigDetails appRatingConfigDetail)
    {
        var promotersQuestions = appRatingConfigDetail?.AppRatingConfig.PromotersQuestion;
        var passivesQuestion = appRatingConfigDetail?.AppRatingConfig.PassivesQuestion;
        var detractorsQuestion = appRatingConfigDetail?.AppRatingConfig.DetractorsQuestion;

        if (this.AppRatingScore <= appRatingConfigDetail?.AppRatingConfig.PromotersRange.To && this.AppRatingScore >= appRatingConfigDetail.AppRatingConfig.PromotersRange.From)
        {
            AppRatingTitleText = promotersQuestions;
        }
        else if (this.AppRatingScore <= appRatingConfigDetail?.AppRatingConfig.PassivesRange.To && this.AppRatingScore >= appRatingConfigDetail.AppRatingConfig.PassivesRange.From)
        {
            AppRatingTitleText = passivesQuestion;
        }
        else
        {
            AppRatingTitleText = detractorsQuestion;
        }

        return AppRatingTitleText;
    }

    private void FeedbackTextChange(string str)
    {
        // Any non-empty text enables Send, even with a score of 0.
        IsSendButtonEnabled = str.Length > 0;
        FeedbackText = str;
    }

    private void SliderValueChanged(double value)
    {
        // Rounds to the nearest whole number with ties to even, so 7.6 becomes 8 and 2.5 becomes
        // 2.
        this.AppRatingScore = Math.Round(value / 1.0) * 1;

        var scoreRange = InitializeAppRatingScore();

        // Convert.ToInt32 also rounds ties to even, so the chip found matches AppRatingScore.
        var rateIndex = scoreRange.Find(x => Convert.ToInt32(x.Score) == Convert.ToInt32(value));

        if (rateIndex.Score != "0")
        {
            // The selected chip is enlarged and highlighted; all the other chips keep the defaults
            // from the rebuilt list.
            rateIndex.Color = backgroundColor;

            rateIndex.ScoreSize = 25;
            // The left label lights for 1–3 and the right for 8–10, so at 5 both are grey.
            LikelyColor = Convert.ToInt32(rateIndex.Score) <= 3 ? backgroundColor : disableColor;
            ExLikelyColor = Convert.ToInt32(rateIndex.Score) >= 8 ? backgroundColor : disableColor;
            // In this branch the score is at least 1, so Send is enabled.
            IsSendButtonEnabled = this.AppRatingScore >= 1;
        }
        else
        {
            // Score 0 restores the initial look and turns Send off.
            rateIndex.Color = disableColor;
            rateIndex.ScoreSize = 20;
            LikelyColor = backgroundColor;
            ExLikelyColor = disableColor;
            IsSendButtonEnabled = false;
        }
        // Assigning a new list raises the change notification so the bound chips redraw.
        ScoreRange = scoreRange;
    }

    #endregion
}
