using Xunit;

namespace PowerSnap.Tests.Jobs.Settings;

/// <summary>
/// One app signed up and on the dashboard, shared by the rows of a rules test; each row sets what it reads and leaves the
/// dashboard shown.
/// </summary>
public sealed class SignedUpApp : IAsyncLifetime
{
    public JobSession Session { get; private set; }

    public async Task InitializeAsync()
    {
        Session = await JobSession.StartAsync();
        Session.SignUp();
    }

    public async Task DisposeAsync()
    {
        await Session.DisposeAsync();
    }
}
