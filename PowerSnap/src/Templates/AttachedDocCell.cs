using Microsoft.Maui.Controls;

namespace PowerSnap.Templates;

/// <summary>
/// One attached document (DocInfo) of an email: its name and size, and a cross that runs
/// ParentContext.RemoveAdditionalDocCellCommand (the page's view model) to take it off.
/// </summary>
public class AttachedDocCell : ContentView
{
    /// <summary>
    /// BindableProperty for the page's view model.
    /// </summary>
    public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(AttachedDocCell));

    public AttachedDocCell()
    {
        var icon = new Label { Text = "\uf1c1", FontSize = 24, VerticalOptions = LayoutOptions.Center };
        icon.SetDynamicResource(Label.FontFamilyProperty, "FontAwesomeSolid");
        icon.SetDynamicResource(Label.TextColorProperty, "backgroundColor");
        icon.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "AttachedDocCellTemplatePdfIconLabel{0}"));

        var name = new Label { FontSize = 14, LineBreakMode = LineBreakMode.TailTruncation };
        name.SetBinding(Label.TextProperty, "Name");
        name.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "AttachedDocCellTemplatePdfNameLabel{0}"));

        var size = new Label { FontSize = 12 };
        size.SetBinding(Label.TextProperty, new Binding("Size", stringFormat: "Size: {0}MB"));
        size.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "AttachedDocCellTemplatePdfSizeLabel{0}"));

        var remove = new Label { Text = "\uf00d", FontSize = 18, VerticalOptions = LayoutOptions.Center, Padding = new Thickness(10, 0) };
        remove.SetDynamicResource(Label.FontFamilyProperty, "FontAwesomeSolid");
        remove.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "AttachedDocCellTemplateRemoveLabel{0}"));
        var removeTap = new TapGestureRecognizer();
        removeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ParentContext.RemoveAdditionalDocCellCommand", source: this));
        removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        remove.GestureRecognizers.Add(removeTap);

        var texts = new VerticalStackLayout { Spacing = 2, VerticalOptions = LayoutOptions.Center, Children = { name, size } };
        var grid = new Grid
        {
            ColumnSpacing = 10,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
        };
        grid.Add(icon, 0);
        grid.Add(texts, 1);
        grid.Add(remove, 2);

        var frame = new Frame { Padding = new Thickness(12, 8), CornerRadius = 8, HasShadow = false, BorderColor = Colors.LightGray, Content = grid };
        frame.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "AttachedDocCellTemplateFrame{0}"));
        Content = frame;
    }

    public object ParentContext
    {
        get => GetValue(ParentContextProperty);
        set => SetValue(ParentContextProperty, value);
    }
}
