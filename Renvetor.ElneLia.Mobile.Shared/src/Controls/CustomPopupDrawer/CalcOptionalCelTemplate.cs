using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

/// <summary>
/// A row of the calculator's optional inputs: the input's title, checked when it is added to the form. A tap runs
/// ParentContext.OptionSelectedCommand with the row's control.
/// </summary>
public class CalcOptionalCelTemplate : ContentView
{
    public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(CalcOptionalCelTemplate));

    public CalcOptionalCelTemplate()
    {
        this.SetBinding(IsVisibleProperty, nameof(CalculatorControl.IsVisible));

        var check = new Label { Text = "\uf00c", FontSize = 16, VerticalOptions = LayoutOptions.Center };
        check.SetDynamicResource(Label.FontFamilyProperty, "FontAwesomeSolid");
        check.SetDynamicResource(Label.TextColorProperty, "backgroundColor");
        check.SetBinding(IsVisibleProperty, nameof(CalculatorControl.IsNestedControlVisible));

        var title = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };
        title.SetBinding(Label.TextProperty, nameof(CalculatorControl.DisplayTitle));
        title.SetBinding(AutomationIdProperty, new Binding(nameof(CalculatorControl.AutomationId), stringFormat: "CalcOptionalCelTemplateTitle{0}"));

        var grid = new Grid
        {
            Padding = new Thickness(0, 10),
            ColumnSpacing = 10,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
        };
        grid.Add(title, 0);
        grid.Add(check, 1);
        Content = grid;

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ParentContext.OptionSelectedCommand", source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        GestureRecognizers.Add(tap);
    }

    public object ParentContext
    {
        get => GetValue(ParentContextProperty);
        set => SetValue(ParentContextProperty, value);
    }
}
