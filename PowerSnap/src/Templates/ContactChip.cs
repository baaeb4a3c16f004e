using Microsoft.Maui.Controls;

namespace PowerSnap.Templates;

/// <summary>
/// One chosen recipient (EmailContactModel) of an email, shown as a chip whose cross runs
/// ParentContext.DismissSelectedContactCommand (the page's view model) to take it off.
/// </summary>
public class ContactChip : ContentView
{
    /// <summary>
    /// BindableProperty for the page's view model.
    /// </summary>
    public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(ContactChip));

    public ContactChip()
    {
        var text = new Label { FontSize = 13, VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.TailTruncation };
        text.SetBinding(Label.TextProperty, "EmailId");
        text.SetBinding(Label.TextColorProperty, "IsValidEmail");
        text.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ContactChipEmailLabel{0}"));

        var dismiss = new Label { Text = "\uf00d", FontSize = 13, VerticalOptions = LayoutOptions.Center };
        dismiss.SetDynamicResource(Label.FontFamilyProperty, "FontAwesomeSolid");
        dismiss.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ContactChipDismissLabel{0}"));
        var dismissTap = new TapGestureRecognizer();
        dismissTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ParentContext.DismissSelectedContactCommand", source: this));
        dismissTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        dismiss.GestureRecognizers.Add(dismissTap);

        Content = new Frame
        {
            Padding = new Thickness(10, 4),
            Margin = new Thickness(0, 0, 6, 6),
            CornerRadius = 14,
            HasShadow = false,
            BackgroundColor = Color.FromArgb("#E8E8E8"),
            Content = new HorizontalStackLayout { Spacing = 6, Children = { text, dismiss } }
        };
    }

    public object ParentContext
    {
        get => GetValue(ParentContextProperty);
        set => SetValue(ParentContextProperty, value);
    }
}
