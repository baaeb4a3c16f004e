using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.AlertViews;

/// <summary>
/// An alert with a title, a message and two buttons. The message may go on with a bold part, more text and another
/// bold part; a delete question shows its OK button in red.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MessageAlertOkCancelView : PopupPage
{
    public EventHandler OkButtonEventHandler { get; set; }
    public EventHandler CancelButtonEventHandler { get; set; }

    public MessageAlertOkCancelView(string titleText, string messageText, string okButtonText, string cancelButtonText, bool isFromDeleteQuote = false, string messageLabel2 = "", string boldLabel1 = "", string boldLabel2 = "")
    {
        InitializeComponent();
        BackgroundColor = Color.FromArgb("#80000000");
        TitleLabel.Text = titleText;
        TitleLabel.IsVisible = !string.IsNullOrEmpty(titleText);
        if (string.IsNullOrEmpty(boldLabel1) && string.IsNullOrEmpty(messageLabel2) && string.IsNullOrEmpty(boldLabel2))
        {
            MessageLabel.Text = messageText;
        }
        else
        {
            MessageLabel.FormattedText = new FormattedString
            {
                Spans =
                {
                    new Span { Text = messageText },
                    new Span { Text = boldLabel1, FontAttributes = FontAttributes.Bold },
                    new Span { Text = messageLabel2 },
                    new Span { Text = boldLabel2, FontAttributes = FontAttributes.Bold },
                }
            };
        }
        OkButton.Text = okButtonText;
        CancelButton.Text = cancelButtonText;
        if (isFromDeleteQuote)
        {
            OkButton.TextColor = Colors.Red;
        }
        OkButton.Clicked += (sender, e) => OkButtonEventHandler?.Invoke(this, e);
        CancelButton.Clicked += (sender, e) => CancelButtonEventHandler?.Invoke(this, e);
    }
}
