namespace PowerSnap.Tests.Shared;

/// <summary>
/// The little of a phone that a popup needs on net10.0: a dispatcher that runs work at once on the calling thread,
/// and an app with a window whose page shows the modal popups. Also the resources the popups' XAML looks up.
/// </summary>
internal static class TestWindow
{
    public static Page Open()
    {
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
        var page = new ContentPage();
        var app = new Application { MainPage = page };
        foreach (var key in new[] { "MessageOkAlertTitleStyle", "MessageOkAlertMessageStyle" })
        {
            app.Resources[key] = new Style(typeof(Label));
        }
        app.Resources["backgroundColor"] = Colors.Navy;
        app.Resources["NunitoBold"] = "NunitoBold";
        ((IApplication)app).CreateWindow(null);
        Application.Current = app;
        return page;
    }

    private sealed class InlineDispatcherProvider : IDispatcherProvider
    {
        private static readonly IDispatcher Dispatcher = new InlineDispatcher();

        public IDispatcher GetForCurrentThread() => Dispatcher;
    }

    private sealed class InlineDispatcher : IDispatcher
    {
        public bool IsDispatchRequired => false;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => action());
            return true;
        }

        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    }
}
