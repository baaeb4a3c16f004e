/*
 * A dimmed popup page that spins an image one full turn every 800 ms while open.
 */
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls;

public partial class ProgressSpinnerPage : PopupPage
{
    private readonly Animation _animation;

    const string SpinnerAnimation = "SpinnerPage";

    public ProgressSpinnerPage(bool isCancellable = false)
    {
        InitializeComponent();
        // One turn of the spinner a run.
        _animation = new Animation(v => spinnerImage.Rotation = v, 0, 360);
        BackgroundColor = Color.FromArgb("#80000000");
    }

    private void RunAnimation()
    {
        // Stored on the main page under a fixed name, with a repeat callback returning true, so it
        // loops every 16 ms per frame until aborted.
        _animation.Commit(Application.Current.MainPage, SpinnerAnimation, 16, 800, Easing.Linear, null, () => true);
    }

    public static void OnClosed()
    {
        // Static because the animation lives on the main page, and aborting by the same name stops
        // it.
        Application.Current.MainPage.AbortAnimation(SpinnerAnimation);
    }

    public void OnOpened()
    {
        RunAnimation();
    }
}
