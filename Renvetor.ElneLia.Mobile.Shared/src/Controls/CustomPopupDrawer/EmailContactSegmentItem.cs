namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

/// <summary>
/// One tab of the contact popup's segment ("File Contacts", "Phone Contacts"): filled with the app's colour when active.
/// </summary>
public class EmailContactSegmentItem : ContentView
{
    public static readonly BindableProperty IsActiveProperty =
        BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(EmailContactSegmentItem), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((EmailContactSegmentItem)bindable).UpdateLook());

    public static readonly BindableProperty ContactTypeProperty =
        BindableProperty.Create(nameof(ContactType), typeof(string), typeof(EmailContactSegmentItem), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((EmailContactSegmentItem)bindable)._label.Text = (string)newValue);

    private readonly Label _label = new Label
    {
        FontSize = 14,
        Padding = new Thickness(0, 8),
        HorizontalTextAlignment = TextAlignment.Center,
        VerticalTextAlignment = TextAlignment.Center,
    };

    public EmailContactSegmentItem()
    {
        Content = _label;
        UpdateLook();
    }

    public bool IsActive
    {
        get => (bool)GetValue(IsActiveProperty);
        set => SetValue(IsActiveProperty, value);
    }

    public string ContactType
    {
        get => (string)GetValue(ContactTypeProperty);
        set => SetValue(ContactTypeProperty, value);
    }

    private void UpdateLook()
    {
        if (IsActive)
        {
            SetDynamicResource(BackgroundColorProperty, "backgroundColor");
            _label.TextColor = Colors.White;
        }
        else
        {
            BackgroundColor = Colors.Transparent;
            _label.SetDynamicResource(Label.TextColorProperty, "backgroundColor");
        }
    }
}
