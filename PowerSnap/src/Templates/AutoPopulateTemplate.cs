using System.Windows.Input;
using Microsoft.Maui.Controls;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.Templates;

/// <summary>
/// The property-address input of a calculator: what is typed goes to SearchText and runs Command (the address
/// look-up) and to the calculator's control; the addresses found (ParentContext.PropertyAddressList) are listed below,
/// and a tap on one puts it in the entry and runs PropertyAddressSelectedCommand with it. Completing the entry runs
/// GetPropertyTaxCommand with the text.
/// </summary>
public class AutoPopulateTemplate : ContentView
{
    private bool _choosing;

    public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(AutoPopulateTemplate));

    public static readonly BindableProperty GetPropertyTaxCommandProperty =
        BindableProperty.Create(nameof(GetPropertyTaxCommand), typeof(ICommand), typeof(AutoPopulateTemplate));

    public static readonly BindableProperty PropertyAddressSelectedCommandProperty =
        BindableProperty.Create(nameof(PropertyAddressSelectedCommand), typeof(ICommand), typeof(AutoPopulateTemplate));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(AutoPopulateTemplate));

    public static readonly BindableProperty SearchTextProperty =
        BindableProperty.Create(nameof(SearchText), typeof(string), typeof(AutoPopulateTemplate), null, BindingMode.TwoWay);

    public AutoPopulateTemplate()
    {
        var title = new Label { FontSize = 14 };
        title.SetDynamicResource(Label.FontFamilyProperty, "NunitoBold");
        title.SetBinding(Label.TextProperty, "DisplayTitle");

        var entry = new Entry { Placeholder = "Property address", FontSize = 15 };
        entry.SetBinding(Entry.TextProperty, new Binding(nameof(SearchText), BindingMode.TwoWay, source: this));
        entry.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "AutoPopulateTemplateEntry{0}"));
        entry.TextChanged += (sender, e) =>
        {
            if (BindingContext is CalculatorControl control)
                control.DefaultValue = e.NewTextValue;
            if (!_choosing)
                Run(Command, null);
        };
        entry.Completed += (sender, e) => Run(GetPropertyTaxCommand, SearchText);

        var addresses = new VerticalStackLayout { Spacing = 0 };
        addresses.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ParentContext.PropertyAddressList", source: this));
        addresses.SetBinding(IsVisibleProperty, new Binding("ParentContext.IsDropdownVisible", source: this));
        BindableLayout.SetItemTemplate(addresses, new DataTemplate(CreateAddressRow));

        Content = new VerticalStackLayout { Spacing = 4, Children = { title, entry, addresses } };
    }

    public object ParentContext
    {
        get => GetValue(ParentContextProperty);
        set => SetValue(ParentContextProperty, value);
    }

    public ICommand GetPropertyTaxCommand
    {
        get => (ICommand)GetValue(GetPropertyTaxCommandProperty);
        set => SetValue(GetPropertyTaxCommandProperty, value);
    }

    public ICommand PropertyAddressSelectedCommand
    {
        get => (ICommand)GetValue(PropertyAddressSelectedCommandProperty);
        set => SetValue(PropertyAddressSelectedCommandProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public string SearchText
    {
        get => (string)GetValue(SearchTextProperty);
        set => SetValue(SearchTextProperty, value);
    }

    private static void Run(ICommand command, object parameter)
    {
        if (command != null && command.CanExecute(parameter))
            command.Execute(parameter);
    }

    private object CreateAddressRow()
    {
        var address = new Label { FontSize = 14, Padding = new Thickness(8, 12), LineBreakMode = LineBreakMode.TailTruncation };
        address.SetBinding(Label.TextProperty, "DisplayAddress");
        var tap = new TapGestureRecognizer();
        // The address chosen fills the entry (without a new look-up), then goes to the command.
        tap.Tapped += (sender, e) =>
        {
            _choosing = true;
            SearchText = (address.BindingContext as PropertyAddress)?.DisplayAddress;
            _choosing = false;
            Run(PropertyAddressSelectedCommand, address.BindingContext);
        };
        address.GestureRecognizers.Add(tap);
        return address;
    }
}
