using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Shared.ChatBotTemplate;

/// <summary>
/// A file the user sent in the chat: its name, opened with the chat's PdfFileCommand, and a button that removes it
/// (PdfRemoveCommand) while that is still allowed.
/// </summary>
public class FileUploadViewCell : Grid
{
    public FileUploadViewCell()
    {
        Padding = new Thickness(60, 2, 25, 10);
        ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto));
        ColumnSpacing = 10;
        BackgroundColor = Color.FromArgb("#C3C6D1");

        var icon = new Label { Text = "\uf1c1", FontSize = 24, TextColor = Colors.Red, VerticalOptions = LayoutOptions.Center };
        icon.SetDynamicResource(Label.FontFamilyProperty, "FontAwesomeRegular");
        this.Add(icon, 0);

        var name = new Label { FontSize = 15, TextColor = Colors.Black, LineBreakMode = LineBreakMode.MiddleTruncation, VerticalOptions = LayoutOptions.Center };
        name.SetBinding(Label.TextProperty, nameof(BotMessageModel.FileName));
        var open = new TapGestureRecognizer();
        open.SetBinding(TapGestureRecognizer.CommandProperty, ChatCommand("PdfFileCommand"));
        name.GestureRecognizers.Add(open);
        this.Add(name, 1);

        var remove = new Button { Text = "\uf00d", BackgroundColor = Colors.Transparent, TextColor = Colors.Black, Padding = 0, WidthRequest = 30 };
        remove.SetDynamicResource(Button.FontFamilyProperty, "FontAwesomeSolid");
        remove.SetBinding(IsVisibleProperty, nameof(BotMessageModel.PdfRemoveVisibility));
        remove.SetBinding(Button.CommandProperty, ChatCommand("PdfRemoveCommand"));
        this.Add(remove, 2);
    }

    private static Binding ChatCommand(string name)
    {
        return new Binding("BindingContext." + name, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
    }
}
