using System.Windows.Input;
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

/// <summary>
/// Asks how likely the user is to recommend the app (a score from 0 to 10), then for a comment. It closes when the
/// comment is sent or the user dismisses it; the closing button is the sender of <see cref="CancelButtonEventHandler"/>.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AppRatingPopupView : PopupPage
{
    public static readonly BindableProperty IsScoreStageProperty =
        BindableProperty.Create(nameof(IsScoreStage), typeof(bool), typeof(AppRatingPopupView), true);

    public static readonly BindableProperty SendCommandProperty =
        BindableProperty.Create(nameof(SendCommand), typeof(ICommand), typeof(AppRatingPopupView));

    public AppRatingPopupView()
    {
        InitializeComponent();
        BackgroundColor = Color.FromArgb("#80000000");
    }

    /// <summary>
    /// Whether the score is being asked for; the comment follows it.
    /// </summary>
    public bool IsScoreStage
    {
        get => (bool)GetValue(IsScoreStageProperty);
        set => SetValue(IsScoreStageProperty, value);
    }

    public ICommand SendCommand
    {
        get => (ICommand)GetValue(SendCommandProperty);
        set => SetValue(SendCommandProperty, value);
    }

    public EventHandler CancelButtonEventHandler { get; set; }

    private void SendButton_Clicked(object sender, EventArgs e)
    {
        var isLastStage = !IsScoreStage;
        SendCommand?.Execute(null);
        if (isLastStage)
        {
            CancelButtonEventHandler?.Invoke(sender, e);
        }
    }

    private void DismissButton_Clicked(object sender, EventArgs e)
    {
        CancelButtonEventHandler?.Invoke(sender, e);
    }
}
