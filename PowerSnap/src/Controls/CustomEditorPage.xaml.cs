/*
 * Builds a floating-label text input: a label sits over an entry inside a scroll view, and the
 * label is animated upward and shrunk when the entry is focused or holds text, then returned to
 * rest when focus leaves an empty entry. Values such as placeholder, text, keyboard, placeholder
 * colour and focus or text-change commands are exposed as bindable properties. Each property
 * setter returns early when the new value equals the current one, otherwise stores it and raises a
 * change notification. Whenever the entry changes size, the scroll view is scrolled so the entry's
 * end stays visible.
 */
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Renvetor.ElneLia.Mobile.Shared.Behaviors;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Shared.Controls;

namespace PowerSnap.Controls;

public partial class CustomEditorPage : ContentView
{
    /// <summary>
    /// Labels placeholder  | Bindable Property
    /// </summary>
    public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(BorderlessMaterialEntry), null, BindingMode.OneWay,
        propertyChanged: (sender, oldValue, newValue) =>
        {
            // The check is case-sensitive, so a placeholder such as "Phone number" adds the
            // telephone formatter to the inner entry, while "phone number" or a null placeholder
            // adds nothing.
            if (newValue != null && newValue.ToString().Contains("Phone"))
            {
                TelephoneNumberFormatter behavior = new TelephoneNumberFormatter();
                // The sender is the bindable object whose placeholder changed, so it is cast back
                // to this control to reach its inner entry.
                CustomEditorPage customEntryList = (CustomEditorPage)sender;
                customEntryList.MaterialEntry.Behaviors.Add(behavior);
            }
        });

    /// <summary>
    /// Entry text | Bindable Property
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(BorderlessMaterialEntry), null, BindingMode.TwoWay, propertyChanged: null);

    /// <summary>
    /// Keyboard type of Entry | Bindable Property
    /// </summary>
    public static readonly BindableProperty KeyboardTypeProperty = BindableProperty.Create(nameof(KeyboardType), typeof(Keyboard), typeof(BorderlessMaterialEntry), null, BindingMode.OneWay, propertyChanged: null);

    public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(BorderlessMaterialEntry), null, BindingMode.OneWay, propertyChanged: null);

    public static readonly BindableProperty EntryUnfocusedCommandProperty = BindableProperty.Create(nameof(EntryUnfocusedCommand), typeof(ICommand), typeof(BorderlessMaterialEntry), null, BindingMode.OneWay, propertyChanged: null);

    public static readonly BindableProperty EntryTextChangedCommandProperty = BindableProperty.Create(nameof(EntryTextChangedCommand), typeof(ICommand), typeof(BorderlessMaterialEntry), null, BindingMode.OneWay, propertyChanged: null);

    public static readonly BindableProperty EntryFocusedCommandProperty = BindableProperty.Create(nameof(EntryFocusedCommand), typeof(ICommand), typeof(BorderlessMaterialEntry), null, BindingMode.OneWay, propertyChanged: null);

    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(BorderlessMaterialEntry), null, BindingMode.OneWay, propertyChanged: null);

    /// <summary>
    /// The labels placeholder bindable property
    /// </summary>
    public string Placeholder
    {
        get => (string)this.GetValue(PlaceholderProperty);
        set
        {
            // Ordinal comparison means values differing only in case still count as a change; an
            // equal value skips both the store and the notification.
            if (string.Equals(this.Placeholder, value, StringComparison.Ordinal))
            {
                return;
            }

            this.SetValue(PlaceholderProperty, value);
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// The entry text bindable property
    /// </summary>
    public string Text
    {
        get => (string)this.GetValue(TextProperty);
        set
        {
            // Setting the same text again, for example from a two-way binding echoing a value
            // back, stops here without a second store or notification.
            if (string.Equals(this.Text, value, StringComparison.Ordinal))
            {
                return;
            }

            this.SetValue(TextProperty, value);
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// Keyboard type of the entry
    /// </summary>
    public Keyboard KeyboardType
    {
        get => (Keyboard)this.GetValue(KeyboardTypeProperty);
        set
        {
            if (object.Equals(this.KeyboardType, value))
            {
                return;
            }

            this.SetValue(KeyboardTypeProperty, value);
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// Color of the placeholder
    /// </summary>
    public Color PlaceholderColor
    {
        get => (Color)this.GetValue(PlaceholderColorProperty);
        set
        {
            if (object.Equals(this.PlaceholderColor, value))
            {
                return;
            }

            this.SetValue(PlaceholderColorProperty, value);
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// ICommand to execute when Entry is unfocused
    /// </summary>
    public ICommand EntryUnfocusedCommand
    {
        get => (ICommand)this.GetValue(EntryUnfocusedCommandProperty);
        set
        {
            if (object.Equals(this.EntryUnfocusedCommand, value))
            {
                return;
            }

            this.SetValue(EntryUnfocusedCommandProperty, value);
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// ICommand to execute when text inside the Entry is changed
    /// </summary>
    public ICommand EntryTextChangedCommand
    {
        get => (ICommand)this.GetValue(EntryTextChangedCommandProperty);
        set
        {
            if (object.Equals(this.EntryTextChangedCommand, value))
            {
                return;
            }

            this.SetValue(EntryTextChangedCommandProperty, value);
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// ICommand to execute when Entry is focused
    /// </summary>
    public ICommand EntryFocusedCommand
    {
        get => (ICommand)this.GetValue(EntryFocusedCommandProperty);
        set
        {
            if (object.Equals(this.EntryFocusedCommand, value))
            {
                return;
            }

            this.SetValue(EntryFocusedCommandProperty, value);
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// Represents the controls command parameter
    /// </summary>
    public object CommandParameter
    {
        get => this.GetValue(CommandParameterProperty);
        set
        {
            if (object.Equals(this.CommandParameter, value))
            {
                return;
            }

            this.SetValue(CommandParameterProperty, value);
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// The is numeric keyboard bindable property
    /// </summary>
    public static readonly BindableProperty IsNumericKeyboardProperty = BindableProperty.Create(nameof(IsNumericKeyboard), typeof(bool), typeof(BorderlessMaterialEntry), null, BindingMode.OneWay, propertyChanged: null);
    public CustomEditorPage()
    {

        // Must run before the subscription below, since the inner entry is created from the markup
        // by this call.
        this.InitializeComponent();
        // Each size change of the entry, such as an editor growing by a line, triggers a scroll so
        // the newest content is brought into view.
        this.MaterialEntry.SizeChanged += this.MaterialEntry_SizeChanged;
    }

    private void MaterialEntry_SizeChanged(object sender, EventArgs e)
    {
        this.AutoScroll();
    }

    private void AutoScroll()
    {
        // The scroll runs on the main thread because it touches the scroll view.
        ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            // The short pause gives layout a moment to apply the new size before the scroll
            // position is computed from it.
            await Task.Delay(10);
            // Scrolls without animation so the jump to the entry's end is immediate.
            await this.ScrollVw.ScrollToAsync(this.MaterialEntry, ScrollToPosition.End, false);
        });
    }

    /// <summary>
    /// Is Numeric Keybord bindable proeprty
    /// </summary>
    public bool IsNumericKeyboard
    {
        get => (bool)this.GetValue(IsNumericKeyboardProperty);
        set
        {
            if (this.IsNumericKeyboard == value)
            {
                return;
            }

            this.SetValue(IsNumericKeyboardProperty, value);
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// Label should scale up to SCALE Value
    /// </summary>
    public void ScaleLabelUp()
    {
        // On phones the label shrinks to 80% and moves left and up over 250 ms; tablets only shift
        // it slightly, and any other idiom or phone platform leaves the label where it is.
        if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // Android shifts the label 36 units left and 10 up, one unit further left than
                // iOS.
                this.MaterialEntryLabel.ScaleTo(0.8, 250, Easing.Linear);
                this.MaterialEntryLabel.TranslateTo(-36, -10, 250, Easing.Linear);
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                this.MaterialEntryLabel.ScaleTo(0.8, 250, Easing.Linear);
                this.MaterialEntryLabel.TranslateTo(-35, -10, 250, Easing.Linear);
            }
        }
        else if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
        {
            // Tablets keep the label at full size and only nudge it 2 left and 10 up.
            this.MaterialEntryLabel.TranslateTo(-2, -10, 250, Easing.Linear);
        }
    }

    /// <summary>
    /// Moves the label back to its resting size and position
    /// </summary>
    public void ScaleLabelDown()
    {
        // Returns scale to 1 and translation to zero on every idiom, which undoes either the phone
        // or the tablet movement from ScaleLabelUp.
        this.MaterialEntryLabel.ScaleTo(1, 250, Easing.Linear);
        this.MaterialEntryLabel.TranslateTo(0, 0, 250, Easing.Linear);
    }

    /// <summary>
    /// Borderless Entry no longer has focus
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event Arguments</param>
    private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
    {
        // The whitespace test already covers null and empty text, so "", null and "   " all send
        // the label down, while "a" keeps it raised.
        if (string.IsNullOrEmpty(this.MaterialEntry.Text) || string.IsNullOrWhiteSpace(this.MaterialEntry.Text))
        {
            this.ScaleLabelDown();
        }
        else
        {
            this.ScaleLabelUp();
        }
    }

    /// <summary>
    /// Borderless Entry has received focus
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event Arguments</param>
    private void BorderlessEntry_Focused(object sender, FocusEventArgs e)
    {
        // Focus raises the label even when the entry is still empty, making room for typing.
        this.ScaleLabelUp();
    }

    private void MaterialEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Because the two tests are joined with "or", only null or empty text fails; whitespace
        // such as "  " still raises the label. Clearing the text never lowers it here, so the
        // label stays up until focus leaves.
        if (!string.IsNullOrEmpty(this.MaterialEntry.Text) || !string.IsNullOrWhiteSpace(this.MaterialEntry.Text))
        {
            this.ScaleLabelUp();
        }

    }

    /// <summary>
    /// Tapping anywhere on the surrounding grid moves focus to the entry, so the whole area acts as
    /// the input's touch target.
    /// </summary>
    private void CustomEditorPageGrid_Tapped(object sender, TappedEventArgs e)
    {
        this.MaterialEntry.Focus();
    }

    /// <summary>
    /// Runs on every property change of the scroll view, not only size-related ones.
    /// </summary>
    private void ScrollVw_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only iOS re-measures the scroll view; on other platforms this handler does nothing.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            ((IView)this.ScrollVw)?.InvalidateMeasure();
        }
    }
}
