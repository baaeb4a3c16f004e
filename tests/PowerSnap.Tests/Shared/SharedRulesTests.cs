using System.Globalization;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Shared.Converters;

namespace PowerSnap.Tests.Shared;

/// <summary>
/// Rules the shared views and the view models' commands rest on.
/// </summary>
public class SharedRulesTests
{
    [Theory]
    [InlineData(null, false)]
    [InlineData("", false)]
    [InlineData("Hello", true)]
    public void StringToBoolConverter_ShowsOnlyMessagesWithText(string content, bool visible)
    {
        var converter = new StringToBoolConverter();

        Assert.Equal(visible, converter.Convert(content, typeof(bool), null, CultureInfo.InvariantCulture));
    }

    [Fact]
    public async Task TimerCommand_IgnoresASecondTapWhileItRuns_AndRunsAgainAfterResetTimer()
    {
        var runs = 0;
        var release = new TaskCompletionSource();
        var command = new CustomDelegateTimerCommand(async () =>
        {
            runs++;
            await release.Task;
        }, () => true);

        command.Execute();
        command.Execute();
        release.SetResult();
        await Task.Yield();
        Assert.Equal(1, runs);

        command.Execute();
        Assert.Equal(1, runs);

        command.ResetTimer();
        command.Execute();
        Assert.Equal(2, runs);
    }
}
