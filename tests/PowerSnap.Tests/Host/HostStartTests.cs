using System.Net;
using System.Net.Sockets;
using PowerSnap.Host;

namespace PowerSnap.Tests.Host
{
    /// <summary>
    /// J1: the app started on the stand-in phone as the host program starts it, against the stand-in server.
    /// </summary>
    [Collection("POWERSNAP_SERVER")]
    public class HostStartTests
    {
        [Fact]
        public async Task NewPhoneIsSentFromLoginPageToWelcomeLaunchPage()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var origin = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            await using var server = global::PowerSnap.StandInServer.StandInServer.Build(new[] { "--urls", origin });
            await server.StartAsync();
            Environment.SetEnvironmentVariable("POWERSNAP_SERVER", origin);

            var first = global::PowerSnap.Host.Program.Launch();
            var afterDeviceCheck = Phone.Execute("page");

            Assert.StartsWith("page: LoginPage", PageLine(first));
            Assert.StartsWith("page: WelcomeLaunchPage", PageLine(afterDeviceCheck));
        }

        private static string PageLine(string printed)
        {
            return printed.Split('\n').LastOrDefault(l => l.StartsWith("page: ")) ?? printed;
        }
    }
}
