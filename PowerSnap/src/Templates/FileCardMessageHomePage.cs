using Microsoft.Maui.Controls;

namespace PowerSnap.Templates;

/// <summary>
/// The Messages tab of a file: the people one can write to (MsgContactList) with their last message.
/// A tap on one runs ContactSelectedCommand, which opens the conversation.
/// </summary>
public class FileCardMessageHomePage : ContentView
{
    public FileCardMessageHomePage()
    {
        var noContacts = new Label { HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(20) };
        noContacts.SetBinding(Label.TextProperty, "NoContactsMessage");
        noContacts.SetBinding(IsVisibleProperty, "IsContactNotAvailable");

        var list = new VerticalStackLayout { Spacing = 10, Margin = new Thickness(16) };
        list.SetBinding(BindableLayout.ItemsSourceProperty, "MsgContactList");
        BindableLayout.SetItemTemplate(list, new DataTemplate(CreateContactRow));
        // The view model sets the last messages on the contacts of its first list and then lists them again: rows are
        // made anew for each list, as a row kept for the same contact would still show the first list's values.
        list.PropertyChanging += (sender, e) =>
        {
            if (e.PropertyName == BindableLayout.ItemsSourceProperty.PropertyName)
            {
                list.Clear();
            }
        };

        Content = new ScrollView { Content = new VerticalStackLayout { Children = { noContacts, list } } };
    }

    private object CreateContactRow()
    {
        var name = new Label { FontSize = 15, FontAttributes = FontAttributes.Bold };
        name.SetBinding(Label.TextProperty, "FNAndSN");

        var role = new Label { FontSize = 12, TextColor = Colors.Gray };
        role.SetBinding(Label.TextProperty, "Role");

        var lastMessage = new Label { FontSize = 13, LineBreakMode = LineBreakMode.TailTruncation };
        lastMessage.SetBinding(Label.TextProperty, "LastMessage");
        lastMessage.SetBinding(IsVisibleProperty, "IsLastMessageAvailable");

        var row = new Frame
        {
            Padding = new Thickness(12, 8),
            CornerRadius = 8,
            HasShadow = false,
            BorderColor = Colors.LightGray,
            Content = new VerticalStackLayout { Spacing = 2, Children = { name, role, lastMessage } }
        };
        row.SetBinding(AutomationIdProperty, new Binding("EmailId", stringFormat: "FileCardMessageHomePageContact{0}"));

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ContactSelectedCommand", source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        row.GestureRecognizers.Add(tap);
        return row;
    }
}
