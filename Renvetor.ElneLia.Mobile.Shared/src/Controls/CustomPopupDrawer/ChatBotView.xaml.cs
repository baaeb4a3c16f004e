using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

/// <summary>
/// The start-order chat with the bot, over the dashboard. Its view model is the app's chat page view model. A new
/// chat is started when the view opens; a minimized one goes on where it was. The view closes by its close button or
/// the back button (cancel), its minimize button, or when the bot ends the chat ("Exit Chatbot").
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ChatBotView : PopupPage
{
    private readonly string _chatStatus;

    public ChatBotView(string chatStatus, List<object> botMessage, string startOrderFrom)
    {
        // The address look-up registers its handlers for the shared recipient "": those of a former chat go first.
        WeakReferenceMessenger.Default.Unregister<string, string>("", "Unfocus");
        WeakReferenceMessenger.Default.Unregister<string, string>("", "PropAddressDropdownVisible");
        InitializeComponent();
        BackgroundColor = Color.FromArgb("#80000000");
        _chatStatus = chatStatus;
        CloseButton.Clicked += (sender, e) => CancelButtonEventHandler?.Invoke(this, e);
        MinimizeButton.Clicked += (sender, e) => MinimizeButtonEventHandler?.Invoke(this, e);
        WeakReferenceMessenger.Default.Unregister<string, string>("", "Exit Chatbot");
        WeakReferenceMessenger.Default.Register<string, string>("", "Exit Chatbot", (recipient, message) => ExitChatBotEventHandler?.Invoke(this, EventArgs.Empty));
    }

    public EventHandler CancelButtonEventHandler { get; set; }

    public EventHandler CancelButtonEventHandler1 { get; set; }

    public EventHandler ExitChatBotEventHandler { get; set; }

    public EventHandler MinimizeButtonEventHandler { get; set; }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (_chatStatus != "Minimize")
        {
            WeakReferenceMessenger.Default.Send(_chatStatus ?? string.Empty, "StartChatBot");
        }
    }

    protected override bool OnBackButtonPressed()
    {
        CancelButtonEventHandler1?.Invoke(this, EventArgs.Empty);
        return true;
    }
}
