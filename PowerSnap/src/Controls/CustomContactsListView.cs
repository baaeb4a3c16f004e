using System.Collections;
using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

/// <summary>
/// The people of one contact group of a file: name, phone number and email of each.
/// A tap on a number or an address runs the dial or email command of ParentContext (the file's view model).
/// </summary>
public class CustomContactsListView : ContentView
{
    /// <summary>
    /// BindableProperty for the contacts shown.
    /// </summary>
    public static readonly BindableProperty ContactItemsSourceProperty =
        BindableProperty.Create(nameof(ContactItemsSource), typeof(IEnumerable), typeof(CustomContactsListView),
            propertyChanged: (bindable, oldValue, newValue) => BindableLayout.SetItemsSource(((CustomContactsListView)bindable)._list, (IEnumerable)newValue));

    /// <summary>
    /// BindableProperty for the view model that owns the dial and email commands.
    /// </summary>
    public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(CustomContactsListView));

    private readonly VerticalStackLayout _list;

    public CustomContactsListView()
    {
        _list = new VerticalStackLayout { Spacing = 12 };
        BindableLayout.SetItemTemplate(_list, new DataTemplate(CreateContactRow));
        Content = _list;
    }

    public IEnumerable ContactItemsSource
    {
        get => (IEnumerable)GetValue(ContactItemsSourceProperty);
        set => SetValue(ContactItemsSourceProperty, value);
    }

    public object ParentContext
    {
        get => GetValue(ParentContextProperty);
        set => SetValue(ParentContextProperty, value);
    }

    private object CreateContactRow()
    {
        var name = new Label { FontSize = 14, FontAttributes = FontAttributes.Bold };
        name.SetBinding(Label.TextProperty, "Name");
        name.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "CustomContactsListViewName{0}"));

        var phone = new Label { FontSize = 14, TextDecorations = TextDecorations.Underline };
        phone.SetBinding(Label.TextProperty, "PhoneNumber");
        phone.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "CustomContactsListViewPhone{0}"));
        var phoneTap = new TapGestureRecognizer();
        phoneTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ParentContext.PhoneNumberTappedCommandContactTab", source: this));
        phoneTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "PhoneNumber");
        phone.GestureRecognizers.Add(phoneTap);

        var email = new Label { FontSize = 14, TextDecorations = TextDecorations.Underline };
        email.SetBinding(Label.TextProperty, "Email");
        email.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "CustomContactsListViewEmail{0}"));
        var emailTap = new TapGestureRecognizer();
        emailTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ParentContext.EmailItemTappedCommand", source: this));
        emailTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Email");
        email.GestureRecognizers.Add(emailTap);

        return new VerticalStackLayout { Spacing = 2, Children = { name, phone, email } };
    }
}
