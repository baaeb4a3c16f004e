/*
 * Wraps an inner entry named MaterialEntry and a label named MaterialEntryLabel, built by
 * InitializeComponent, in a reusable view whose bindable properties cover text, font size,
 * keyboard, placeholder, cursor, read-only state, commands and an automation id. The label floats
 * up when the entry gains focus or gets text, and drops back when focus is lost with blank text,
 * through 250 ms linear scale and translate animations. Two properties act on the inner entry
 * directly: a placeholder containing "Phone" attaches a phone-number formatting behavior, and a
 * cursor position focuses the entry and moves its caret. Each CLR setter returns early when the
 * value is unchanged, then calls SetValue and raises OnPropertyChanged.
 */
using Renvetor.ElneLia.Mobile.Shared.Behaviors;
using Microsoft.Maui.Graphics;
using System.Windows.Input;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Shared.Renderers;
using System.Diagnostics.CodeAnalysis;

namespace PowerSnap.Controls;

public partial class BorderlessMaterialEntry : ContentView
{
    /// <summary>
    /// When the new placeholder contains "Phone" (a case-sensitive match, so "phone" does not
    /// count), a new TelephoneNumberFormatter is added to the inner entry's Behaviors. Each
    /// qualifying change adds another instance: setting "Phone" and then "Home Phone" leaves two
    /// formatters attached.
    /// </summary>
    public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
        nameof(BorderlessMaterialEntry.Placeholder), typeof(string), typeof(BorderlessMaterialEntry), propertyChanged: (sender, oldValue, newValue) =>
        {
            if (newValue != null && newValue.ToString().Contains("Phone"))
            {
                TelephoneNumberFormatter textBehaviour = new TelephoneNumberFormatter();
                BorderlessMaterialEntry currentView = (BorderlessMaterialEntry)sender;
                currentView.MaterialEntry.Behaviors.Add(textBehaviour);
            }
        });

    /// <summary>
    /// Registered under nameof(Entry.Text), which is "Text", the same name as this view's Text
    /// property. TwoWay by default, so edits made through the view flow back to the bound source.
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Entry.Text), typeof(string), typeof(BorderlessMaterialEntry), default(string), BindingMode.TwoWay);

    /// <summary>
    /// Typed int with a default of 14, so the getter's cast to int holds when nothing is bound.
    /// </summary>
    public static readonly BindableProperty FontSizeProperty =
        BindableProperty.Create(nameof(BorderlessMaterialEntry.FontSize),
            typeof(int),
            typeof(BorderlessMaterialEntry),
            14,
            BindingMode.OneWay);

    public static readonly BindableProperty KeyboardTypeProperty =
        BindableProperty.Create(nameof(BorderlessMaterialEntry.KeyboardType),
            typeof(Keyboard),
            typeof(BorderlessMaterialEntry),
            null,
            BindingMode.OneWay);

    public static readonly BindableProperty PlaceholderColorProperty =
        BindableProperty.Create(nameof(BorderlessMaterialEntry.PlaceholderColor),
            typeof(Color),
            typeof(BorderlessMaterialEntry),
            null,
            BindingMode.OneWay);

    /// <summary>
    /// A null new value stops the callback. Otherwise the focus call on the inner entry goes
    /// through ThreadingHelpers.InvokeOnMainThread, while the caret assignment runs directly on the
    /// calling thread.
    /// </summary>
    public static readonly BindableProperty CursorPositionProperty = BindableProperty.Create(
     nameof(CursorPosition),
     typeof(int),
     typeof(BorderlessMaterialEntry),
     null,
     BindingMode.OneWay, propertyChanged: (sender, oldValue, newValue) =>
     {
         if (newValue == null)
             return;

         var view = (BorderlessMaterialEntry)sender;
         ThreadingHelpers.InvokeOnMainThread(() => {
             view.MaterialEntry.Focus();
         });

         view.MaterialEntry.CursorPosition = (int)newValue;

     });
    public static readonly BindableProperty IsReadOnlyProperty =
    BindableProperty.Create(nameof(BorderlessMaterialEntry.IsReadOnly),
        typeof(Boolean),
        typeof(BorderlessMaterialEntry),
        null,
        BindingMode.OneWay);

    public static readonly BindableProperty EntryUnfocusedCommandProperty =
    BindableProperty.Create(nameof(BorderlessMaterialEntry.EntryUnfocusedCommand),
        typeof(ICommand),
        typeof(BorderlessMaterialEntry),
        null,
        BindingMode.OneWay);
    public static readonly BindableProperty EntryTextChangedCommandProperty =
    BindableProperty.Create(nameof(BorderlessMaterialEntry.EntryTextChangedCommand),
        typeof(ICommand),
        typeof(BorderlessMaterialEntry),
        null,
        BindingMode.OneWay);
    public static readonly BindableProperty EntryFocusedCommandProperty =
    BindableProperty.Create(nameof(BorderlessMaterialEntry.EntryFocusedCommand),
        typeof(ICommand),
        typeof(BorderlessMaterialEntry),
        null,
        BindingMode.OneWay);

    public static readonly BindableProperty CommandParameterProperty =
    BindableProperty.Create(
         nameof(BorderlessMaterialEntry.CommandParameter),
         typeof(Object),
         typeof(BorderlessMaterialEntry),
         null,
         BindingMode.OneWay);
    /// <summary>
    /// Typed Object rather than string, so any value can be bound and passed through.
    /// </summary>
    public static readonly BindableProperty EntryAutomationIdProperty =
    BindableProperty.Create(
         nameof(BorderlessMaterialEntry.EntryAutomationId),
         typeof(Object),
         typeof(BorderlessMaterialEntry),
         null,
         BindingMode.OneWay);

    public static readonly BindableProperty IsNumericKeyboardProperty =
    BindableProperty.Create(
         nameof(BorderlessMaterialEntry.IsNumericKeyboard),
         typeof(bool),
         typeof(BorderlessMaterialEntry),
         null,
         BindingMode.OneWay);

    /// <summary>
    /// The ordinal equality check stops SetValue when the value is unchanged, so the placeholder's
    /// propertyChanged callback does not run and add another formatter for the same text.
    /// </summary>
    public string Placeholder
    {
        set
        {
            if (string.Equals(Placeholder, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(PlaceholderProperty, value);
            OnPropertyChanged(nameof(Placeholder));
        }
        get { return (string)this.GetValue(PlaceholderProperty); }
    }

    /// <summary>
    /// Compared ordinally, so "abc" to "ABC" counts as a change and is stored.
    /// </summary>
    public string Text
    {
        set
        {
            if (string.Equals(Text, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(TextProperty, value);
            OnPropertyChanged(nameof(Text));
        }
        get { return (string)this.GetValue(TextProperty); }
    }

    public int FontSize
    {
        set
        {
            if (FontSize == value)
            {
                return;
            }

            SetValue(FontSizeProperty, value);
            OnPropertyChanged(nameof(FontSize));
        }
        get { return (int)this.GetValue(FontSizeProperty); }
    }

    public Keyboard KeyboardType
    {
        set
        {
            // The static Equals accepts null on either side, so clearing an unset keyboard to null
            // is a no-op.
            if (Equals(KeyboardType, value))
            {
                return;
            }

            SetValue(KeyboardTypeProperty, value);
            OnPropertyChanged(nameof(KeyboardType));
        }
        get { return (Keyboard)this.GetValue(KeyboardTypeProperty); }
    }

    public Color PlaceholderColor
    {
        set
        {
            if (Equals(PlaceholderColor, value))
            {
                return;
            }

            SetValue(PlaceholderColorProperty, value);
            OnPropertyChanged(nameof(PlaceholderColor));
        }
        get { return (Color)this.GetValue(PlaceholderColorProperty); }
    }

    public int CursorPosition
    {
        set
        {
            if (CursorPosition == value)
            {
                return;
            }

            SetValue(CursorPositionProperty, value);
            OnPropertyChanged(nameof(CursorPosition));
        }
        get { return (int)this.GetValue(CursorPositionProperty); }
    }
    public bool IsReadOnly
    {
        set
        {
            if (IsReadOnly == value)
            {
                return;
            }

            SetValue(IsReadOnlyProperty, value);
            OnPropertyChanged(nameof(IsReadOnly));
        }
        get { return (bool)this.GetValue(IsReadOnlyProperty); }
    }

    public ICommand EntryUnfocusedCommand
    {
        set
        {
            if (Equals(EntryUnfocusedCommand, value))
            {
                return;
            }

            SetValue(EntryUnfocusedCommandProperty, value);
            OnPropertyChanged(nameof(EntryUnfocusedCommand));
        }
        get { return (ICommand)this.GetValue(EntryUnfocusedCommandProperty); }
    }
    public ICommand EntryTextChangedCommand
    {
        set
        {
            if (Equals(EntryTextChangedCommand, value))
            {
                return;
            }

            SetValue(EntryTextChangedCommandProperty, value);
            OnPropertyChanged(nameof(EntryTextChangedCommand));
        }
        get { return (ICommand)this.GetValue(EntryTextChangedCommandProperty); }
    }
    public ICommand EntryFocusedCommand
    {
        set
        {
            if (Equals(EntryFocusedCommand, value))
            {
                return;
            }

            SetValue(EntryFocusedCommandProperty, value);
            OnPropertyChanged(nameof(EntryFocusedCommand));
        }
        get { return (ICommand)this.GetValue(EntryFocusedCommandProperty); }
    }
    public object CommandParameter
    {
        set
        {
            if (Equals(CommandParameter, value))
            {
                return;
            }

            SetValue(CommandParameterProperty, value);
            OnPropertyChanged(nameof(CommandParameter));
        }
        get { return GetValue(CommandParameterProperty); }
    }
    public object EntryAutomationId
    {
        set
        {
            if (Equals(EntryAutomationId, value))
            {
                return;
            }

            SetValue(EntryAutomationIdProperty, value);
            OnPropertyChanged(nameof(EntryAutomationId));
        }
        get { return GetValue(EntryAutomationIdProperty); }
    }

    /// <summary>
    /// InitializeComponent creates the named children MaterialEntry and MaterialEntryLabel that the
    /// property callbacks and handlers below use.
    /// </summary>
    public BorderlessMaterialEntry()
    {
        InitializeComponent();
    }

    public bool IsNumericKeyboard
    {
        set
        {
            if (IsNumericKeyboard == value)
            {
                return;
            }
            SetValue(IsNumericKeyboardProperty, value);
            OnPropertyChanged(nameof(IsNumericKeyboard));
        }
        get { return (bool)this.GetValue(IsNumericKeyboardProperty); }
    }

    /// <summary>
    /// The animation tasks are not awaited, so the method returns at once and a later call starts
    /// new animations on the label. On Android phones the label shrinks to 80% and moves 33 units
    /// left and 10 up; on iOS phones it moves 35 left instead. On tablets it only moves 3 right and
    /// 10 up, without scaling. Other idioms, and phones on other platforms, get no animation.
    /// </summary>
    public void ScaleLabelUp()
    {
        if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                MaterialEntryLabel.ScaleTo(.8, 250, Easing.Linear);
                MaterialEntryLabel.TranslateTo(-33, -10, 250, Easing.Linear);
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                MaterialEntryLabel.ScaleTo(.8, 250, Easing.Linear);
                MaterialEntryLabel.TranslateTo(-35, -10, 250, Easing.Linear);
            }
        }
        else if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
        {
            MaterialEntryLabel.TranslateTo(3, -10, 250, Easing.Linear);
        }
    }
    /// <summary>
    /// Animates back to scale 1 and translation (0, 0), which undoes any branch of ScaleLabelUp.
    /// </summary>
    public void ScaleLabelDown()
    {
        MaterialEntryLabel.ScaleTo(1, 250, Easing.Linear);
        MaterialEntryLabel.TranslateTo(0, 0, 250, Easing.Linear);
    }

    void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
    {
        // True for null, empty or whitespace-only text, so unfocusing with "   " still drops the
        // label back down.
        if (string.IsNullOrEmpty(MaterialEntry.Text) || string.IsNullOrWhiteSpace(MaterialEntry.Text))
        {
            ScaleLabelDown();
        }
        else
        {
            ScaleLabelUp();
        }
    }
    void BorderlessEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Raises the label on every text change, including one that clears the text to empty.
        ScaleLabelUp();
    }
    void BorderlessEntry_Focused(object sender, FocusEventArgs e)
    {
        // Records the focused control on App.CurrentEntry; the as-cast stores null if the sender
        // is not an Entry.
        App.CurrentEntry = sender as Entry;
        ScaleLabelUp();
    }

    void MaterialEntry_TextChanged(object sender, System.EventArgs e)
    {
        // True whenever the text is non-empty, because the first test alone passes. For example "
        // " gives IsNullOrEmpty false, so the label rises, although the unfocus handler treats the
        // same text as blank.
        if (!string.IsNullOrEmpty(MaterialEntry.Text) || !string.IsNullOrWhiteSpace(MaterialEntry.Text))
        {
            ScaleLabelUp();
        }
    }

    /// <summary>
    /// Sends focus to the inner entry, so a tap anywhere on the grid area starts editing.
    /// </summary>
    void BorderlessMaterialEntryGrid_Tapped(object sender, TappedEventArgs e)
    {
        MaterialEntry.Focus();
    }
}
