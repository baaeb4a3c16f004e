using Renvetor.ELLETEC.Mobile.Core.Pages;
using Renvetor.ELLETEC.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Shared.Controls.AlertViews;
using Renvetor.ElneLia.Mobile.Shared.Services;

namespace PowerSnap.Tests.Shared;

/// <summary>
/// Popups shown on the window's modal stack through the Shared services.
/// </summary>
[Collection(nameof(PopupTests))]
public class PopupTests
{
    [Fact]
    public async Task OkAlert_IsShownOnTheWindow_AndItsButtonAnswersAndClosesIt()
    {
        var page = TestWindow.Open();
        var service = new PopupInputService();

        var answer = service.ShowMessageOkAlertPopup("Alert", "Please verify your E-mail Address", "OK");

        var alert = Assert.IsType<MessageAlertOkView>(Assert.Single(MopupService.Instance.PopupStack));
        Assert.Same(alert, Assert.Single(page.Navigation.ModalStack));
        Assert.Equal("Please verify your E-mail Address", alert.FindByName<Label>("MessageLabel").Text);
        Assert.False(answer.IsCompleted);

        ((IButtonController)alert.FindByName<Button>("OkButton")).SendClicked();

        Assert.Equal("OK", await answer.WaitAsync(TimeSpan.FromSeconds(5)));
        Assert.Equal(0, MopupService.Instance.CountPopupStack());
        Assert.Empty(page.Navigation.ModalStack);
    }

    [Fact]
    public async Task RemovingAPopupUnderAnother_KeepsTheUpperOneShown()
    {
        var page = TestWindow.Open();
        var spinner = new PopupPage();
        var alert = new PopupPage();
        await MopupService.Instance.PushAsync(spinner);
        await MopupService.Instance.PushAsync(alert);

        await MopupService.Instance.RemovePageAsync(spinner);

        Assert.Same(alert, Assert.Single(MopupService.Instance.PopupStack));
        Assert.Same(alert, Assert.Single(page.Navigation.ModalStack));
        await MopupService.Instance.PopAsync();
        Assert.Empty(page.Navigation.ModalStack);
    }
}
