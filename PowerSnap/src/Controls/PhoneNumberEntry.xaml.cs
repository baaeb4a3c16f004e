/*
 * A phone-number input control that wraps an inner entry (MaterialEntry) and a floating label
 * (MaterialEntryLabel) declared in the XAML half of this partial class. Its bindable properties
 * carry the placeholder, two-way text, keyboard, focus and text commands, automation id,
 * numeric-keyboard flag and cursor position for that XAML to bind to. The focus, unfocus and
 * text-change handlers animate the label between its resting and raised positions. Tapping the
 * surrounding grid focuses the inner entry, and focusing records that entry in App.CurrentEntry.
 */
using System.Windows.Input;
using Microsoft.Maui.Platform;
using Renvetor.ElneLia.Mobile.Shared.Behaviors;
using Renvetor.ELLETEC.Mobile.Core.Helpers;

namespace PowerSnap.Controls;

public partial class PhoneNumberEntry : ContentView
{
    public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
       nameof(Placeholder),
       typeof(string),
       typeof(PhoneNumberEntry), null);

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set
        {
            // The equality guard skips unchanged values, so assigning the same placeholder twice
            // raises no extra change notification; the other setters follow the same pattern.
            if (Equals(Placeholder, value)) return;
            SetValue(PlaceholderProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Defaults to two-way binding, so text typed into the control flows back to the bound source
    /// without the binding having to request it.
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
       nameof(Text),
       typeof(string),
       typeof(PhoneNumberEntry), null, BindingMode.TwoWay);

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set
        {
            if (Equals(Text, value)) return;
            SetValue(TextProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty KeyboardTypeProperty = BindableProperty.Create(
       nameof(KeyboardType),
       typeof(Keyboard),
       typeof(PhoneNumberEntry), null);

    public Keyboard KeyboardType
    {
        get => (Keyboard)GetValue(KeyboardTypeProperty);
        set
        {
            if (Equals(KeyboardType, value)) return;
            SetValue(KeyboardTypeProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty EntryUnfocusedCommandProperty = BindableProperty.Create(
      nameof(EntryUnfocusedCommand),
      typeof(ICommand),
      typeof(PhoneNumberEntry));

    public ICommand EntryUnfocusedCommand
    {
        get => (ICommand)GetValue(EntryUnfocusedCommandProperty);
        set
        {
            if (Equals(EntryUnfocusedCommand, value)) return;
            SetValue(EntryUnfocusedCommandProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty EntryTextChangedCommandProperty = BindableProperty.Create(
     nameof(EntryTextChangedCommand),
     typeof(ICommand),
     typeof(PhoneNumberEntry));

    public ICommand EntryTextChangedCommand
    {
        get => (ICommand)GetValue(EntryTextChangedCommandProperty);
        set
        {
            if (Equals(EntryTextChangedCommand, value)) return;
            SetValue(EntryTextChangedCommandProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty EntryFocusedCommandProperty = BindableProperty.Create(
      nameof(EntryFocusedCommand),
      typeof(ICommand),
      typeof(PhoneNumberEntry));

    public ICommand EntryFocusedCommand
    {
        get => (ICommand)GetValue(EntryFocusedCommandProperty);
        set
        {
            if (Equals(EntryFocusedCommand, value)) return;
            SetValue(EntryFocusedCommandProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty EntryAutomationIdProperty = BindableProperty.Create(
     nameof(EntryAutomationId),
     typeof(object),
     typeof(BorderlessMaterialEntry), null);

    public object EntryAutomationId
    {
        get => GetValue(EntryAutomationIdProperty);
        set
        {
            if (Equals(EntryAutomationId, value)) return;
            SetValue(EntryAutomationIdProperty, value);
            OnPropertyChanged();
        }
    }

    public PhoneNumberEntry()
    {
        InitializeComponent();
    }

    public bool IsNumericKeyboard
    {
        get => (bool)GetValue(IsNumericKeyboardProperty);
        set
        {
            if (IsNumericKeyboard == value) return;
            SetValue(IsNumericKeyboardProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Has no explicit default, so a bool property starts as false.
    /// </summary>
    public static readonly BindableProperty IsNumericKeyboardProperty = BindableProperty.Create(
        nameof(IsNumericKeyboard),
        typeof(bool),
        typeof(PhoneNumberEntry));

    public int CursorPosition
    {
        get => (int)GetValue(CursorPositionProperty);
        set
        {
            if (CursorPosition == value) return;
            SetValue(CursorPositionProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Defaults to 0. A change is pushed into the inner entry: setting 5 focuses MaterialEntry and
    /// sets its cursor to 5. Reassigning the current value is stopped by the setter guard before it
    /// reaches this callback.
    /// </summary>
    public static readonly BindableProperty CursorPositionProperty = BindableProperty.Create(
        nameof(CursorPosition),
        typeof(int),
        typeof(PhoneNumberEntry),
        propertyChanged: (sender, oldValue, newValue) =>
        {
            if (newValue != null)
            {
                var view = (PhoneNumberEntry)sender;

                // Focus goes through ThreadingHelpers, but the cursor assignment below runs
                // directly on the calling thread, so it can happen before the focus call does.
                ThreadingHelpers.InvokeOnMainThread(() =>
                {
                    view.MaterialEntry.Focus();
                });

                view.MaterialEntry.CursorPosition = (int)newValue;
            }
        });

    /// <summary>
    /// On a phone running Android or iOS, the label shrinks to 80% and moves 33 units left and 10
    /// up over 250 ms. On a tablet it only moves up 10 units, with no scaling. Any other idiom or
    /// platform gets no animation.
    /// </summary>
    private void ScaleLabelUp()
    {
        if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                MaterialEntryLabel.ScaleTo(0.8, 250, Easing.Linear);
                MaterialEntryLabel.TranslateTo(-33, -10, 250, Easing.Linear);
            }
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                MaterialEntryLabel.ScaleTo(0.8, 250, Easing.Linear);
                MaterialEntryLabel.TranslateTo(-33, -10, 250, Easing.Linear);
            }
        }
        else if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
        {
            MaterialEntryLabel.TranslateTo(0, -10, 250, Easing.Linear);
        }
    }

    /// <summary>
    /// Resets both scale and offset, which reverses either branch of ScaleLabelUp.
    /// </summary>
    private void ScaleLabelDown()
    {
        MaterialEntryLabel.ScaleTo(1, 250, Easing.Linear);
        MaterialEntryLabel.TranslateTo(0, 0, 250, Easing.Linear);
    }

    private void BorderlessEntry_Focused(object sender, FocusEventArgs e)
    {
        // Uses an as cast, so a sender that is not an Entry stores null.
        App.CurrentEntry = sender as Microsoft.Maui.Controls.Entry;

        ScaleLabelUp();
    }

    private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
    {
        // The label drops back only when no visible text remains; otherwise it stays raised so it
        // does not overlap what was typed.
        if (string.IsNullOrEmpty(MaterialEntry.Text) || string.IsNullOrWhiteSpace(MaterialEntry.Text))
        {
            ScaleLabelDown();
        }
        else
        {
            ScaleLabelUp();
        }
    }

    private void BorderlessEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Raises the label when text arrives without focus, for example through the Text binding.
        // This handler never lowers the label; only the unfocus handler does.
        if (!string.IsNullOrEmpty(MaterialEntry.Text) || !string.IsNullOrWhiteSpace(MaterialEntry.Text))
        {
            ScaleLabelUp();
        }
    }

    private void PhoneNumberEntryGrid_Tapped(object sender, TappedEventArgs e)
    {
        // Tapping anywhere in the grid focuses the entry, which in turn fires the Focused handler
        // and raises the label.
        MaterialEntry.Focus();
    }
}
