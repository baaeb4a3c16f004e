using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Models;
using Renvetor.ElneLia.Mobile.Core.Services;
using RestClient = Renvetor.ELLETEC.RestClient.Services.RestClient;

namespace PowerSnap.Tests.Core;

/// <summary>
/// Tests that change POWERSNAP_SERVER run one at a time.
/// </summary>
[CollectionDefinition("POWERSNAP_SERVER", DisableParallelization = true)]
public class ServerSettingCollection
{
}

[Collection("POWERSNAP_SERVER")]
public class ServiceCallTests
{
    [Fact]
    public async Task A_service_call_goes_through_the_rest_client_to_the_configured_server_and_comes_back_parsed()
    {
        int port = FreePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        string method = null, path = null, contentType = null, body = null;
        var serving = Task.Run(async () =>
        {
            var context = await listener.GetContextAsync();
            method = context.Request.HttpMethod;
            path = context.Request.Url.AbsolutePath;
            contentType = context.Request.ContentType;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                body = await reader.ReadToEndAsync();
            }
            // Answered as the server does: a JSON string literal that holds the ResponseInfo JSON.
            string inner = "{\"Message\":{\"Body\":{\"UserInfo\":{\"FirstName\":\"Ann\",\"LastName\":\"Lee\",\"UserId\":\"u-1\"}}}}";
            byte[] answer = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(inner, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(answer);
            context.Response.Close();
        });

        Environment.SetEnvironmentVariable(AppSettingsLoader.ServerVariable, $"http://127.0.0.1:{port}");
        AppSettings settings;
        try
        {
            settings = AppSettingsLoader.Load();
        }
        finally
        {
            Environment.SetEnvironmentVariable(AppSettingsLoader.ServerVariable, null);
        }
        var service = new UserService(settings, new RestClient(), null);

        var response = await service.GetUserAsync("xhdpi", "Android", Guid.Empty, "TC1", "u-1", "C-7");
        await serving;

        Assert.Equal("POST", method);
        Assert.Equal("/api/GetUserInfo", path);
        Assert.StartsWith("application/json", contentType);
        using (var sent = JsonDocument.Parse(body))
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

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
