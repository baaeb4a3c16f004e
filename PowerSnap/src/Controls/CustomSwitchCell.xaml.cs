/*
 * A content view that exposes bindable properties for its text, a switch's toggled and enabled
 * states, a line's visibility and the text opacity. Each property is a static BindableProperty
 * with a CLR wrapper whose setter skips unchanged values before it calls SetValue and raises a
 * change notification. The toggled and enabled properties also register change callbacks that
 * write the new value back through the wrapper.
 */
namespace PowerSnap.Controls;
public partial class CustomSwitchCell : ContentView
{
    public CustomSwitchCell()
	{
        // InitializeComponent builds the children declared in the XAML, so it runs before anything
        // else in the constructor.
        InitializeComponent();
    }

    /// <summary>
    /// TwoWay as the default binding mode lets a bound source receive changes made on the control
    /// as well as push its own values to it.
    /// </summary>
    public static readonly BindableProperty CellTextProperty =
                BindableProperty.Create("CellText",
                                            typeof(string),
                                            typeof(CustomSwitchCell), string.Empty,
                                            defaultBindingMode: BindingMode.TwoWay);

    public string CellText
    {
        get => (string)GetValue(CellTextProperty);
        set
        {
            // Equals accepts null on either side, so assigning null when the value is already null
            // returns without a notification.
            if (Equals(CellText, value))
            {
                return;
            }

            SetValue(CellTextProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// OnSwitchToggledPropertyChanged runs after the stored value changes, whether a binding or the
    /// wrapper made the change.
    /// </summary>
    public static readonly BindableProperty SwitchToggledProperty =
                BindableProperty.Create("SwitchToggled",
                                            typeof(bool),
                                            typeof(CustomSwitchCell), false,
                                            defaultBindingMode: BindingMode.TwoWay,
                                            propertyChanged: OnSwitchToggledPropertyChanged);



    public bool SwitchToggled
    {
        get => (bool)GetValue(SwitchToggledProperty);
        set
        {
            // Returning on an equal value keeps SetValue and OnPropertyChanged from running for an
            // assignment that changes nothing. This guard also ends the write-back from the change
            // callback.
            if (SwitchToggled == value) return;

            SetValue(SwitchToggledProperty, value);
            OnPropertyChanged();
        }
    }

    static void OnSwitchToggledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Returns early on identical objects or on a null new value. A bool property cannot hold
        // null, so the cast below receives a boolean.
        if (newValue == oldValue || newValue == null)
        {
            return;
        }

        var control = bindable as CustomSwitchCell;
        // The property already holds newValue at this point, so the setter's guard returns without
        // calling SetValue again.
        control.SwitchToggled = (bool)newValue;
    }


    public static readonly BindableProperty SwitchEnabledProperty =
                BindableProperty.Create("SwitchEnabled",
                                            typeof(bool),
                                            typeof(CustomSwitchCell), true,
                                            defaultBindingMode: BindingMode.TwoWay,
                                            propertyChanged: OnSwitchEnabledPropertyChanged);



    public bool SwitchEnabled
    {
        get => (bool)GetValue(SwitchEnabledProperty);
        set
        {
            if (SwitchEnabled == value) return;

            SetValue(SwitchEnabledProperty, value);
            OnPropertyChanged();
        }
    }

    static void OnSwitchEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue == oldValue || newValue == null)
        {
            return;
        }

        var control = bindable as CustomSwitchCell;
        // This write-back works like the toggled callback: the stored value already matches, so
        // the setter returns at once.
        control.SwitchEnabled = (bool)newValue;
    }


    /// <summary>
    /// Defaults to true and, unlike the switch properties, registers no change callback.
    /// </summary>
    public static readonly BindableProperty LineVisibilityProperty =
            BindableProperty.Create("LineVisibility",
                                        typeof(bool),
                                        typeof(CustomSwitchCell),
                                        true,
                                        defaultBindingMode: BindingMode.TwoWay);
    public bool LineVisibility
    {
        get => (bool)GetValue(LineVisibilityProperty);
        set
        {
            if (LineVisibility == value)
            {
                return;
            }

            SetValue(LineVisibilityProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The default of 1.0 is full opacity. Values are stored as given, with no clamping to a range.
    /// </summary>
    public static readonly BindableProperty TextOpacityProperty =
            BindableProperty.Create("TextOpacity",
                                        typeof(double),
            typeof(CustomSwitchCell),
            1.0,
            defaultBindingMode: BindingMode.TwoWay);

    public double TextOpacity
    {
        get => (double)GetValue(TextOpacityProperty);
        set
        {
            // Equality here is exact, so only an identical double is skipped: 0.5 followed by 0.5
            // returns early, but 0.5 followed by 0.50001 is stored.
            if (TextOpacity == value)
            {
                return;
            }

            SetValue(TextOpacityProperty, value);
            OnPropertyChanged();
        }
    }
}
