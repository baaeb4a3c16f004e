using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Models;
using Renvetor.ElneLia.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Models;
using RestClient = Renvetor.ELLETEC.RestClient.Services.RestClient;

namespace PowerSnap.Tests.Core;

/// <summary>
/// Tests that change POWERSNAP_SERVER run one at a time.
/// </summary>
[CollectionDefinition("POWERSNAP_SERVER", DisableParallelization = true)]
public class ServerSettingCollection
{
}

/// <summary>
/// Service calls through the RestClient to a loopback listener that answers as the server does.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class ServiceCallTests
{
    private record Call(string Method, string Path, string ContentType, string Authorization, string TenantType, string Body);

    /// <summary>
    /// Serves one request per answer (status code, body text), recording what came in.
    /// </summary>
    private sealed class Listener : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Task _serving;

        public Listener(params (int Status, string Body)[] answers)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Origin = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            _listener.Prefixes.Add(Origin + "/");
            _listener.Start();
            _serving = Task.Run(async () =>
            {
                foreach (var (status, body) in answers)
                {
                    var context = await _listener.GetContextAsync();
                    var request = context.Request;
                    using (var reader = new StreamReader(request.InputStream))
                    {
                        Calls.Add(new Call(request.HttpMethod, request.Url.AbsolutePath, request.ContentType, request.Headers["Authorization"], request.Headers["TenantType"], await reader.ReadToEndAsync()));
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    await context.Response.OutputStream.WriteAsync(bytes);
                    context.Response.Close();
                }
            });
        }

        public string Origin { get; }

        public List<Call> Calls { get; } = new List<Call>();

        public Task Served => _serving;

        public void Dispose() => _listener.Close();
    }

    /// <summary>
    /// The app's settings pointed at the listener through POWERSNAP_SERVER, as tests and the host do.
    /// </summary>
    private static AppSettings SettingsFor(Listener listener)
    {
        Environment.SetEnvironmentVariable(AppSettingsLoader.ServerVariable, listener.Origin);
        try
        {
            return Jobs.JobSession.Settings();
        }
        finally
        {
            Environment.SetEnvironmentVariable(AppSettingsLoader.ServerVariable, null);
        }
    }

    /// <summary>
    /// A ResponseInfo JSON as the server sends it: inside a JSON string literal, quotes escaped as \".
    /// </summary>
    private static string AsStringLiteral(string json) =>
        JsonSerializer.Serialize(json, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });

    [Fact]
    public async Task A_service_call_goes_through_the_rest_client_to_the_configured_server_and_comes_back_parsed()
    {
        using var listener = new Listener((200, AsStringLiteral("{\"Message\":{\"Body\":{\"UserInfo\":{\"FirstName\":\"Ann\",\"LastName\":\"Lee\",\"UserId\":\"u-1\"}}}}")));
        var service = new UserService(SettingsFor(listener), new RestClient(), null);

        var response = await service.GetUserAsync("xhdpi", "Android", Guid.Empty, "TC1", "u-1", "C-7");
        await listener.Served;

        var call = Assert.Single(listener.Calls);
        Assert.Equal("POST", call.Method);
        Assert.Equal("/api/GetUserInfo", call.Path);
        Assert.StartsWith("application/json", call.ContentType);
        using (var sent = JsonDocument.Parse(call.Body))
        {
            var header = sent.RootElement.GetProperty("Message").GetProperty("Header");
            Assert.Equal("u-1", header.GetProperty("UserId").GetString());
            Assert.Equal("C-7", header.GetProperty("UserCode").GetString());
            Assert.Equal("TC1", header.GetProperty("CompanyCode").GetString());
            Assert.Equal("Android", header.GetProperty("DeviceType").GetString());
            Assert.Equal("C-7", sent.RootElement.GetProperty("Message").GetProperty("Body").GetProperty("UserInfo").GetProperty("UserCode").GetString());
        }
        Assert.Equal(ServiceStatus.Success, response.Status);
        Assert.Equal("Ann", response.Data.Item1.UserInfo.FirstName);
        Assert.Equal("u-1", response.Data.Item1.UserInfo.UserId);
        Assert.False(response.Data.Item2);
    }

    [Fact]
    public async Task A_refused_token_comes_back_as_token_expired_and_a_service_error_as_the_error_object()
    {
        using var listener = new Listener(
            (401, ""),
            (200, "{\"Message\":{\"Error\":{\"ErrorCode\":\"T9\",\"ErrorDescription\":\"No invites\"}}}"),
            (200, "[]"));
        var service = new TeamsService(SettingsFor(listener), new RestClient(), null);
        var user = new User { UserId = "u-1", UserCode = "C-7", CompanyCode = "TC1", DeviceInfo = new DeviceInformation { DeviceType = "Android", DeviceDensity = "xhdpi" } };

        var expired = await service.GetTeamsPendingInviteList("All", "30", false, "stale", "Agent", user);
        var error = await service.GetTeamsPendingInviteList("All", "30", false, "fresh", "Agent", user);
        var list = await service.GetTeamsPendingInviteList("All", "30", false, "fresh", "Agent", user);
        await listener.Served;

        Assert.Equal("TokenExpired", expired.ErrorMessage);
        Assert.Equal(ServiceStatus.InvalidOrNoNetwork, expired.Status);
        Assert.Equal("No invites", error.Data.Item2.ErrorDescription);
        Assert.Equal("[]", list.Data.Item1);
        Assert.All(listener.Calls, call => Assert.Equal("/api/TeamsPendingInvites", call.Path));
        Assert.Equal(new[] { "access_token stale", "access_token fresh", "access_token fresh" }, listener.Calls.Select(c => c.Authorization));
        Assert.All(listener.Calls, call => Assert.Equal("Agent", call.TenantType));
    }
}
