using System.Text.RegularExpressions;
using PowerSnap.Host;
using Xunit;

namespace PowerSnap.Tests.Jobs.SignUp;

/// <summary>
/// J1-J4 and J21 from the app's start: launch, the SMS code, sign-up and the first dashboard's tips, change of company,
/// profile edits.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class SignUpJobTests
{
    private const string Phone = "5552345678";

    [Fact]
    public async Task NewPhoneSignsUpAndLandsOnTheDashboardOfTheChosenCompany()
    {
        await using var session = await JobSession.StartAsync();
        Assert.Contains("WelcomeLaunchPage", session.Do("page"));

        var dashboard = session.SignUp(company: "Summit Settlement Services");

        Assert.Contains("CompanyName = \"Summit Settlement Services\"", dashboard);
        Assert.Equal("#003300", global::PowerSnap.Host.Phone.Run(() => Application.Current.Resources["backgroundColorString"]));
    }

    [Fact]
    public async Task TheFirstDashboardShowsTheStartOrderTipOnceAsAPopupThatItsGotItCloses()
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            await using var session = await JobSession.StartAsync();
            session.SignUp();
            Assert.Single(Regex.Matches(session.Tips, "page: "));
            Assert.Contains("page: StartOrderToolTipView (popup)", session.Tips);
            Assert.Contains("text: Click here to Submit an Order", session.Tips);

            // The next visits, from another tab and after a new start, show no tip.
            session.Do("tap PROFILE");
            session.Do("tap DASHBOARD");
            Assert.Equal("DashBoardPage", session.PageName());
            session.Relaunch();
            // The launch page gives way to the dashboard after its splash.
            JobSession.WaitFor(() => session.PageName() == "DashBoardPage");
            Assert.DoesNotContain("NullReferenceException", log.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public async Task LaunchResumesAHalfFinishedSignUpAndSendsAKnownPhoneToTheCode()
    {
        await using var session = await JobSession.StartAsync();
        session.Do($"set MobileNumber {Phone}");
        session.Do("tap MobileNumberEntryCommand");
        session.Do("tap SendCodeCommand");
        session.Do($"set Otp {session.Code(Phone)}");
        session.Do("tap VerifyOtpCommand");

        session.Relaunch();
        Assert.Equal("ProfilePage", session.PageName());
        session.Do("set FirstName Ada");
        session.Do("set LastName Byron");
        session.Do("set Email ada@example.com");
        session.Do("tap SaveUpdateUserCommand");

        session.Relaunch();
        Assert.Equal("CompanyListPage", session.PageName());
        session.Do("tap SelectedCompanyCommand Lakeshore Title");
        session.Do("tap CompanySelectCommand");

        session.Relaunch(freshInstall: true);
        var known = session.Do("page");
        Assert.StartsWith("page: VerifyOtpPage", known.Split('\n').First(l => l.StartsWith("page: ")));
        Assert.Contains("MobileLast4Digit = \"5678\"", known);
    }

    [Fact]
    public async Task WithAnimationsRemovedTheAppSendsToTheSettingsAndGoesOnWhenResumedWithThemOff()
    {
        RemovedAnimations.Patch();
        RemovedAnimations.On = true;
        // As the activity's start check finds it: the stand-in shows the first page before that check runs.
        global::PowerSnap.App.SystemAnimationDisabled = true;
        try
        {
            await using var session = await JobSession.StartAsync();
            // The start's alert came before the window could show it; the login page's button asks again.
            session.Do("tap LOGIN");
            Assert.Contains("text: To launch the app, please disable", session.Do("page"));
            session.Do("tap Settings");

            // Back from the settings with the animations still removed: the app says so once more before it closes.
            Resume();
            JobSession.WaitFor(() => session.Do("page").Contains("text: To launch the app, please disable"));
            session.Do("tap OK");

            // Back with them off: the start goes on.
            RemovedAnimations.On = false;
            Resume();
            JobSession.WaitFor(() => session.PageName() == "WelcomeLaunchPage");
        }
        finally
        {
            RemovedAnimations.On = false;
            global::PowerSnap.App.SystemAnimationDisabled = false;
            global::PowerSnap.App.AccebilitySettingsVisited = false;
        }
    }

    private static void Resume() =>
        global::PowerSnap.Host.Phone.Run(() => ((IWindow)Application.Current.Windows[0]).Resumed());

    /// <summary>The phone's "Remove animations" setting: while it is on, the animation scales read 0.</summary>
    private static class RemovedAnimations
    {
        private static bool _patched;

        public static bool On { get; set; }

        public static void Patch()
        {
            if (_patched)
                return;
            new HarmonyLib.Harmony("PowerSnap.Tests.RemovedAnimations").Patch(typeof(Android.Provider.Settings.Global).GetMethod("GetFloat"),
                prefix: new HarmonyLib.HarmonyMethod(typeof(RemovedAnimations).GetMethod(nameof(Scale), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)));
            _patched = true;
        }

        private static bool Scale(ref float __result)
        {
            if (!On)
                return true;
            __result = 0;
            return false;
        }
    }

    [Fact]
    public async Task OneTimeCodeRefusesABadNumberAndAWrongOrStaleCodeAndTakesTheResentOne()
    {
        await using var session = await JobSession.StartAsync();
        session.Do("set MobileNumber 5551234567");
        session.Do("tap MobileNumberEntryCommand");
        session.Do("tap SendCodeCommand");
        Assert.Contains("text: Enter valid Contact Number", session.Do("page"));
        session.Do("tap OK");

        session.Do($"set MobileNumber {Phone}");
        session.Do("tap MobileNumberEntryCommand");
        session.Do("tap SendCodeCommand");
        var first = session.Code(Phone);
        session.Do($"set Otp {(int.Parse(first) + 1) % 1000000:D6}");
        session.Do("tap OtpEntryCommand");
        session.Do("tap VerifyOtpCommand");
        Assert.Contains("ValidateErrorMessage = \"Your 6 digit one time password is not valid", session.Do("page"));

        session.Do("tap ResendOtpCommand");
        session.Do($"set Otp {first}");
        session.Do("tap VerifyOtpCommand");
        Assert.Equal("VerifyOtpPage", session.PageName());
        session.Do($"set Otp {session.Code(Phone)}");
        session.Do("tap VerifyOtpCommand");
        Assert.Equal("ProfilePage", session.PageName());
    }

    [Fact]
    public async Task ChangeCompanyFromTheMoreMenuShowsTheNewCompanysDashboard()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();

        session.Do("tap DashBoardMoreTappedCommand");
        session.Do("tap Change Company");
        Assert.Contains("CompanyListpageTitle = \"Change Company\"", session.Do("page"));
        session.Do("tap SelectedCompanyCommand Summit Settlement Services");
        session.Do("tap CompanySelectCommand");

        var dashboard = session.Do("page");
        Assert.Equal("DashBoardPage", session.PageName());
        Assert.Contains("CompanyName = \"Summit Settlement Services\"", dashboard);
    }

    [Fact]
    public async Task EditProfileSavesNameAndCommissionsVerifiesANewEmailAndKeepsBiometricsOffWithoutAFingerprint()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        session.Do("go //roottab/profile/profilepage");

        session.Do("set FirstName Augusta");
        session.Do("set SellersCommissionValue 2.5");
        session.Do("tap SellersCommissionUnfocusedCommand");
        session.Do("tap SaveUpdateUserCommand");
        Assert.Contains("text: Profile updated successfully", session.Do("page"));
        session.Do("tap OK");

        // Verify with an entry that the save refuses: the refusal alone is shown, and the page stays.
        session.Do("set SellersCommissionValue 2.555");
        session.Do("tap VerifyEmailTapped");
        session.Do("tap Ok");
        Assert.Contains("text: Enter valid Seller's Commission Value", session.Do("page"));
        session.Do("tap OK");
        Assert.Equal("ProfilePage", session.PageName());
        session.Do("set SellersCommissionValue 2.5");

        session.Do("tap VerifyEmailTapped");
        session.Do("tap Ok");
        Assert.Equal("VerifyOtpPage", session.PageName());
        session.Do($"set Otp {session.Code($"ada{Phone}@example.com")}");
        session.Do("tap VerifyOtpCommand");
        Assert.Contains("text: Email Validated successfully", session.Do("page"));
        session.Do("tap OK");

        var profile = session.Do("page");
        Assert.Contains("FirstName = \"Augusta\"", profile);
        Assert.Contains("IsVerifyButtonVisible = False", profile);
        Assert.Contains("SellersCommissionValue = \"2.5", profile);

        // The phone has no fingerprint set up: the app says so and leaves biometric sign-in off.
        session.Do("tap BiometricToggleCommand profile_biometric_toggle");
        var biometrics = session.Do("page");
        Assert.Contains("text: Biometric sign-in is not set up on this device", biometrics);
        session.Do("tap OK");
        Assert.Contains("BiometricToggled = False", session.Do("page"));
    }

    [Fact]
    public async Task ChangingThePhoneNumberRefusesAnotherUsersNumberThenTakesTheSmsCodeAndSavesTheNewNumber()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        lock (session.Server.Lock)
        {
            session.Server.Users["9"] = new System.Text.Json.Nodes.JsonObject { ["UserId"] = "9", ["Phone"] = "(555) 987-6543" };
        }
        session.Do("go //roottab/profile/profilepage");

        session.Do("set PhoneNumber 5559876543");
        session.Do("tap SaveUpdateUserCommand");
        Assert.Contains("text: This mobile number is already associated with an account", session.Do("page"));
        session.Do("tap OK");
        Assert.Contains("PhoneNumber = \"(555) 234-5678\"", session.Do("page"));

        session.Do("set PhoneNumber 5559871234");
        session.Do("tap SaveUpdateUserCommand");
        Assert.Equal("VerifyOtpPage", session.PageName());
        session.Do($"set Otp {session.Code("5559871234")}");
        session.Do("tap VerifyOtpCommand");
        Assert.Contains("PhoneNumber = \"(555) 987-1234\"", session.Do("page"));
        session.Do("tap SaveUpdateUserCommand");
        Assert.Contains("text: Profile updated successfully", session.Do("page"));
        Assert.NotNull(session.Server.UserByPhone("5559871234"));
    }

    [Fact]
    public async Task LeavingTheProfileWithAChangeAsksOnceThenGoesWithoutIt()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        session.Do("go //roottab/profile/profilepage");
        session.Do("set FirstName Augusta");

        session.Do("go //roottab/dashboard");
        Assert.Contains("text: You have made changes to your profile, do you wish to navigate away?", session.Do("page"));
        session.Do("tap Yes");

        Assert.Equal("DashBoardPage", session.PageName());
        Assert.Equal("Ada", session.Server.UserByPhone(Phone)["FirstName"].GetValue<string>());
    }

    [Fact]
    public async Task APhotoAndALogoFromTheGalleryAreScaledDownCroppedSquareAndSaved()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        session.Do("go //roottab/profile/profilepage");

        foreach (var button in new[] { "Profile photo", "Company logo" })
        {
            session.Do($"tap {button}");
            session.Do("Gallery");
            Assert.Equal("ProfilePhotoEditPage", session.PageName());
            session.Do("tap Crop");
        }
        session.Do("tap SaveUpdateUserCommand");
        Assert.Contains("text: Profile updated successfully", session.Do("page"));

        // The phone's 1200 x 600 photo: at most 800 wide, then the square in its middle.
        var userId = session.Server.UserByPhone(Phone)["UserId"].GetValue<string>();
        foreach (var kind in new[] { "profile", "logo" })
        {
            using var picture = SkiaSharp.SKBitmap.Decode(session.Server.Pictures[$"{userId}/{kind}"]);
            Assert.Equal((400, 400), (picture.Width, picture.Height));
        }
    }
}
