using PowerSnap.Host;
using Xunit;

namespace PowerSnap.Tests.Jobs.SignUp;

/// <summary>J1-J3: a new phone, the SMS code, the profile and the title company, from the app's start.</summary>
[Collection("POWERSNAP_SERVER")]
public class SignUpJobTests
{
    [Fact]
    public async Task NewPhoneSignsUpAndLandsOnTheDashboardOfTheChosenCompany()
    {
        await using var session = await JobSession.StartAsync();
        Assert.Contains("WelcomeLaunchPage", session.Do("page"));

        var dashboard = session.SignUp(company: "Summit Settlement Services");

        Assert.Contains("CompanyName = \"Summit Settlement Services\"", dashboard);
        Assert.Equal("#003300", Phone.Run(() => Application.Current.Resources["backgroundColorString"]));
    }
}
