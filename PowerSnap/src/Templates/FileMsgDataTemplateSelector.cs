using Microsoft.Maui.Controls;
using Renvetor.ElneLia.Mobile.Core.Services.Response;

namespace PowerSnap.Templates;

/// <summary>
/// Picks the bubble of a file message (IndividualMessage): the user's own messages on one side, the others' on the other.
/// </summary>
public class FileMsgDataTemplateSelector : DataTemplateSelector
{
    private readonly DataTemplate _sentTemplate = new DataTemplate(() => CreateBubble(true));
    private readonly DataTemplate _receivedTemplate = new DataTemplate(() => CreateBubble(false));

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        return (item as IndividualMessage)?.IsSent == true ? _sentTemplate : _receivedTemplate;
    }

    private static View CreateBubble(bool isSent)
    {
        var text = new Label { FontSize = 14, TextColor = isSent ? Colors.White : Colors.Black, FlowDirection = FlowDirection.LeftToRight };
        text.SetBinding(Label.TextProperty, "MessageText");

        var time = new Label { FontSize = 10, TextColor = isSent ? Colors.White : Colors.Gray, FlowDirection = FlowDirection.LeftToRight };
        time.SetBinding(Label.TextProperty, new Binding("CreatedDateTime", stringFormat: "{0:g}"));

        var bubble = new Frame
        {
            Padding = new Thickness(12, 8),
            Margin = new Thickness(0, 4),
            CornerRadius = 10,
            HasShadow = false,
            HorizontalOptions = isSent ? LayoutOptions.Start : LayoutOptions.End,
            Content = new VerticalStackLayout { Spacing = 2, Children = { text, time } }
        };
        if (isSent)
            bubble.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");
        else
            bubble.BackgroundColor = Color.FromArgb("#E8E8E8");

        return bubble;
    }
}
