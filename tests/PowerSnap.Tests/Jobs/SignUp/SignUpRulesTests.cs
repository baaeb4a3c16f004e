using System.Reflection;
using PowerSnap.Helpers;
using PowerSnap.ViewModels;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;
using Xunit;

namespace PowerSnap.Tests.Jobs.SignUp;

/// <summary>
/// The rules sign-up and the profile rest on: where a launch resumes from what the app kept (AppStorageHelper), and what
/// the profile refuses to save.
/// </summary>
public class SignUpRulesTests
{
    [Theory]
    [InlineData(false, null, null, "code")]                  // nothing kept: the welcome page or the code
    [InlineData(true, "WelcomeLaunchPage", "PS1", "code")]  // left before the code was verified
    [InlineData(true, null, "", "code")]                    // a company kept, but the server no longer knows the device
    [InlineData(true, "ProfilePage", "PS1", "profile")]
    [InlineData(true, "CompanyListPage", "PS1", "companies")]
    [InlineData(true, null, "PS1", "dashboard")]             // signed up: straight to the dashboard
    public async Task Launch_resumes_where_the_sign_up_stopped(bool userKept, string navigatedFrom, string serverUserCode, string expected)
    {
        var cache = new AppCacheService();
        cache.State.UserInfo = userKept ? new User { CompanyCode = "LKT" } : null;
        cache.State.IsNavigatedFrom = navigatedFrom;
        var services = new PowerSnapApiServices(null, null, cache, null, null, null, null, null, null, null, null, null, null);
        var response = new ServiceResponse<DeviceUserResponse> { Data = new DeviceUserResponse { UserCode = serverUserCode } };

        var (code, profile, companies, dashboard) = await AppStorageHelper.GetAllOldAppDataAndSaveToStorage(services, response);

        var decided = new[] { code ? "code" : null, profile ? "profile" : null, companies ? "companies" : null, dashboard ? "dashboard" : null }
            .Where(d => d != null);
        Assert.Equal(new[] { expected }, decided);
    }

    [Theory]
    [InlineData("(555) 123-4567", "ada@example.com", null, null, null, "Enter valid Contact Number")]
    [InlineData("(555) 234-5678", "ada@example", null, null, null, "Enter valid EmailID")]
    [InlineData("(555) 234-5678", "ada@example.com", "1.2.3", null, null, "Enter valid Buyer's Commission Value")]
    [InlineData("(555) 234-5678", "ada@example.com", "2.5%", "2.555", null, "Enter valid Seller's Commission Value")]
    [InlineData("(555) 234-5678", "ada@example.com", "2.5%", "3", "-5", "Enter valid  Other  Commission Value")]
    [InlineData("555-234-5678", "ada@example.com", "2.5%", "3.25%", "$150", null)]
    public void Profile_refuses_a_bad_number_email_or_commission(string phone, string email, string buyers, string sellers, string others, string expected)
    {
        var services = new PowerSnapApiServices(null, null, new AppCacheService(), null, null, null, null, null, null, null, null, null, null);
        var profile = new ProfilePageViewModel(services, JobSession.Settings())
        {
            FirstName = "Ada",
            LastName = "Byron",
            PhoneNumber = phone,
            Email = email,
            BuyersCommissionValue = buyers,
            SellersCommissionValue = sellers,
            OthersCommissionValue = others
        };

        var message = typeof(ProfilePageViewModel).GetMethod("ValidateEntry", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(profile, null);

        Assert.Equal(expected, message);
    }
}
