using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

/// <summary>
/// A row of a contact list: the contact's name and email or number, checked when selected. A tap runs
/// ParentContext.ContactSelectedCommand with the row's contact.
/// </summary>
public class ContactsCellTemplate : ContentView
{
    public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(ContactsCellTemplate));

    public ContactsCellTemplate()
    {
        var check = new Label { Text = "\uf00c", FontSize = 16, VerticalOptions = LayoutOptions.Center };
        check.SetDynamicResource(Label.FontFamilyProperty, "FontAwesomeSolid");
        check.SetDynamicResource(Label.TextColorProperty, "backgroundColor");
        check.SetBinding(IsVisibleProperty, nameof(EmailContactModel.IsSelected));

        var name = new Label { FontSize = 14, FontAttributes = FontAttributes.Bold };
        name.SetBinding(Label.TextProperty, nameof(EmailContactModel.Name));
        var detail = new Label { FontSize = 12, TextColor = Colors.Gray };
        detail.SetBinding(Label.TextProperty, nameof(EmailContactModel.EmailIdorPhoneNumberStr));

        var grid = new Grid
        {
            Padding = new Thickness(10, 8),
            ColumnSpacing = 10,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
        };
        grid.Add(new VerticalStackLayout { Spacing = 2, Children = { name, detail } }, 0);
        grid.Add(check, 1);
        Content = grid;

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ParentContext.ContactSelectedCommand", source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        GestureRecognizers.Add(tap);
    }

    public object ParentContext
    {
        get => GetValue(ParentContextProperty);
        set => SetValue(ParentContextProperty, value);
    }
}
