using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Shared.ChatBotTemplate;

/// <summary>
/// A message from the bot: its text and the answer buttons it offers. A button runs the chat's ButtonCommand with its
/// ButtonClass; a used button is disabled.
/// </summary>
public class SentByBotViewCell : Grid
{
    public SentByBotViewCell()
    {
        Padding = new Thickness(25, 2, 60, 0);
        RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto));

        var content = new Label { FontSize = 17, TextColor = Colors.Black, LineBreakMode = LineBreakMode.WordWrap };
        content.SetBinding(Label.TextProperty, nameof(BotMessageModel.Content));
        content.SetBinding(AutomationIdProperty, nameof(BotMessageModel.AutomationId));
        var frame = new Frame
        {
            BackgroundColor = Color.FromArgb("#E8E8E8"),
            BorderColor = Colors.Transparent,
            HasShadow = false,
            CornerRadius = 8,
            Padding = new Thickness(15, 10),
            HorizontalOptions = LayoutOptions.Start,
            Content = content,
        };
        this.Add(frame, 0, 0);

        var buttons = new FlexLayout { Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap, Margin = new Thickness(0, 5, 0, 0) };
        buttons.SetBinding(BindableLayout.ItemsSourceProperty, nameof(BotMessageModel.ButtonCollection));
        BindableLayout.SetItemTemplate(buttons, new DataTemplate(() =>
        {
            var button = new Button { Margin = new Thickness(0, 0, 8, 8), CornerRadius = 15, FontSize = 14, BackgroundColor = Colors.White };
            button.SetDynamicResource(Button.TextColorProperty, "backgroundColor");
            button.SetBinding(Button.TextProperty, nameof(ButtonClass.ButtonText));
            button.SetBinding(IsEnabledProperty, nameof(ButtonClass.IsEnable));
            button.SetBinding(AutomationIdProperty, nameof(ButtonClass.AutomationId));
            button.SetBinding(Button.CommandProperty, new Binding("BindingContext.ButtonCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
            button.SetBinding(Button.CommandParameterProperty, ".");
            return button;
        }));
        this.Add(buttons, 0, 1);

        var time = new Label { FontSize = 10, TextColor = Colors.Gray, Margin = new Thickness(0, 5, 0, 10) };
        time.SetBinding(Label.TextProperty, new Binding(nameof(BotMessageModel.Time), stringFormat: "{0:MM/dd/yyyy hh:mm tt}"));
        this.Add(time, 0, 2);
    }
}
