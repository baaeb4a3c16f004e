/*
 * Code-behind for a message-detail view. It scrolls to the last item once after loading and again
 * after each send. The send button is enabled only while the editor text is not blank and is
 * longer than one character, and the character count is shown beside it. Releasing the send button
 * runs the bound view model's SendCommand.
 */
using Plugin.Fingerprint;
using Renvetor.ElneLia.Mobile.Shared.Behaviors;
using PowerSnap.Controls;
using PowerSnap.Helpers;
using PowerSnap.Services;
using PowerSnap.ViewModels;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.RestClient.Helpers;
using Renvetor.ElneLia.Mobile.Shared.Controls;
using System.ComponentModel;
using System.Net.Http.Headers;
using Microsoft.Maui.Controls.Shapes;
namespace PowerSnap.Templates;

[XamlCompilation(XamlCompilationOptions.Compile)]

public partial class FileCardMessageDetailPage : ContentView
{
    /// <summary>
    /// Backing field for PageHeight.
    /// </summary>
    double guh;

    double PageHeight
    {
        get => guh;

        set
        {
            // Equal values return early, so no redundant change notification is raised.
            if (guh == value)
                return;

            guh = value;
            OnPropertyChanged("PageHeight");
        }
    }
    public FileCardMessageDetailPage()
    {
        try
        {
            InitializeComponent();

            ThreadingHelpers.InvokeOnMainThread(async () =>
            {
                // The short delay lets the view lay out before scrolling to lastStackAndroid.
                await Task.Delay(10);
                await scrollVWAndroid.ScrollToAsync(lastStackAndroid, ScrollToPosition.Start, false);
            });
        }
        catch (Exception ex)
        {
            ViewModelBase.AppLogger.LogException(ex);
        }
    }
    void MessageEditor_TextChanged(object sender, TextChangedEventArgs e)
    {
        // "a" keeps the button disabled and "ab" enables it; "   " stays disabled because it is
        // blank.
        if (!string.IsNullOrWhiteSpace((sender as CustomEditor).Text) && messageEditor.Text.Length > 1)
        {
            sendButtonAndroid.Background = (Color)Application.Current.Resources["backgroundColor"];
            sendButtonAndroid.TextColor = Color.FromArgb("#FFFFFF");
            sendButtonAndroid.IsEnabled = true;
        }
        else
        {
            sendButtonAndroid.Background = Color.FromArgb("#E8E8E8");
            sendButtonAndroid.TextColor = Color.FromArgb("#C0C0C0");
            sendButtonAndroid.IsEnabled = false;
        }

        // The count uses the raw length, so "  " shows 2 while the button stays disabled.
        int count = messageEditor.Text.Length;
        TextCountAndroid.Text = count.ToString();
    }
    void Button_Clicked(object sender, EventArgs e)
    {
        ThreadingHelpers.InvokeOnMainThread(async () =>
        {
            await Task.Delay(10);
            await scrollVWAndroid.ScrollToAsync(lastStackAndroid, ScrollToPosition.Start, true);
        });

        // Clearing the text fires TextChanged, which disables the send button and resets the count
        // to 0.
        messageEditor.Text = string.Empty;
        messageEditor.IsEnabled = false;
        messageEditor.IsEnabled = true;
    }

    void ScrollVW_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    void SendButton_Released(object sender, EventArgs e)
    {
        var viewmodel = BindingContext as FileCardOutputPageViewModel;
        var button = sender as Button;
        // The button's CommandParameter is passed to SendCommand; nothing runs if the command is
        // null.
        viewmodel.SendCommand?.Execute(button.CommandParameter);
    }

    private void MessageEditor_Unfocused(object sender, EventArgs e)
    {
    }
}
