/*
 * Defines the bindable properties of a MAUI cell control: four strings (text, value, sub-text and
 * a colour kept as a string) and two bool flags. Each registered property defaults to two-way
 * binding. Each CLR wrapper reads through GetValue. Each setter first compares the new value with
 * the current one and returns early when they match. On a change, the setter stores the value with
 * SetValue and then calls OnPropertyChanged.
 */
using System;
using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

public partial class OutputCellControl
{
    /// <summary>
    /// Registered as a string with a null default. The two-way default mode lets a binding on this
    /// property also push changes back to its source without the binding asking for it.
    /// </summary>
    public static readonly BindableProperty ItemTextProperty =
        BindableProperty.Create(propertyName: nameof(ItemText),
                                returnType: typeof(string),
                                declaringType: typeof(OutputCellControl),
                                defaultValue: default(string),
                                defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty ItemValueProperty =
                            BindableProperty.Create(propertyName: nameof(ItemValue),
                                returnType: typeof(string),
                                declaringType: typeof(OutputCellControl),
                                defaultValue: default(string),
                                defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// This and ItemSubTextVisible default to true, not false, so a cell with nothing bound to
    /// these flags starts with both set.
    /// </summary>
    public static readonly BindableProperty ItemVisibilityProperty =
                            BindableProperty.Create(propertyName: nameof(ItemVisibility),
                                returnType: typeof(bool),
                                declaringType: typeof(OutputCellControl),
                                defaultValue: true,
                                defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty ItemSubTextProperty =
                        BindableProperty.Create(propertyName: nameof(ItemSubText),
                            returnType: typeof(string),
                            declaringType: typeof(OutputCellControl),
                            defaultValue: default(string),
                            defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty ItemSubTextVisibleProperty =
                            BindableProperty.Create(propertyName: nameof(ItemSubTextVisible),
                                returnType: typeof(bool),
                                declaringType: typeof(OutputCellControl),
                                defaultValue: true,
                                defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// The colour is held as a string with a null default; nothing in this class converts it to a
    /// Color.
    /// </summary>
    public static readonly BindableProperty ItemTextColorProperty =
                        BindableProperty.Create(propertyName: nameof(ItemTextColor),
                            returnType: typeof(string),
                            declaringType: typeof(OutputCellControl),
                            defaultValue: default(string),
                            defaultBindingMode: BindingMode.TwoWay);

    public OutputCellControl()
    {
        InitializeComponent();
    }

    public string ItemText
    {
        get => (string)GetValue(ItemTextProperty);
        // Bindings write straight through SetValue, so this setter and its equality check only run
        // when code assigns ItemText itself.
        set
        {
            // Ordinal comparison treats null and null as equal and "Abc" and "abc" as different,
            // so only an exact change goes on to SetValue.
            if (string.Equals(ItemText, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(ItemTextProperty, value);
            // OnPropertyChanged picks up the caller's name, so here it reports "ItemText".
            OnPropertyChanged();
        }
    }

    public string ItemValue
    {
        get => (string)GetValue(ItemValueProperty);
        set
        {
            // Same early return as ItemText: assigning the current string again, null included,
            // does nothing.
            if (string.Equals(ItemValue, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(ItemValueProperty, value);
            OnPropertyChanged();
        }
    }

    public bool ItemVisibility
    {
        get => (bool)GetValue(ItemVisibilityProperty);
        set
        {
            // Plain bool equality, so reassigning true when the value is already true sets nothing
            // and raises nothing.
            if (ItemVisibility == value)
            {
                return;
            }

            SetValue(ItemVisibilityProperty, value);
            OnPropertyChanged();
        }
    }

    public string ItemSubText
    {
        get => (string)GetValue(ItemSubTextProperty);
        set
        {
            // Ordinal match on the current sub-text skips the update.
            if (string.Equals(ItemSubText, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(ItemSubTextProperty, value);
            OnPropertyChanged();
        }
    }

    public bool ItemSubTextVisible
    {
        get => (bool)GetValue(ItemSubTextVisibleProperty);
        set
        {
            // Skips the update when the flag already holds this value.
            if (ItemSubTextVisible == value)
            {
                return;
            }

            SetValue(ItemSubTextVisibleProperty, value);
            OnPropertyChanged();
        }
    }

    public string ItemTextColor
    {
        get => (string)GetValue(ItemTextColorProperty);
        set
        {
            // The colour string is compared case-sensitively, so "Red" replacing "red" still
            // counts as a change.
            if (string.Equals(ItemTextColor, value, StringComparison.Ordinal))
            {
                return;
            }

            SetValue(ItemTextColorProperty, value);
            OnPropertyChanged();
        }
    }
}
