/*
 * A MAUI content view that pairs an inner entry, MaterialEntry, with a floating label,
 * MaterialEntryLabel, both created by its XAML part, and exposes bindable properties for the text,
 * the placeholder, keyboard settings and several commands. The focus, unfocus and text-change
 * handlers animate the label: it rises when the entry gains focus or gets non-empty text, and
 * returns to rest when focus leaves an entry that is empty or whitespace-only. Tapping the
 * surrounding grid moves focus into the entry. A placeholder containing a fixed marker phrase
 * attaches a telephone number formatter behavior to the inner entry.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace Renvetor.ElneLia.Mobile.Shared.Controls
{
    public partial class BorderlessMaterialCustomEntry : global::Microsoft.Maui.Controls.ContentView
    {
        public BorderlessMaterialCustomEntry()
        {
            // InitializeComponent creates the XAML children, so MaterialEntry and
            // MaterialEntryLabel can only be used after this call.
            InitializeComponent();
        }

        /// <summary>
        /// The change callback runs on each new Placeholder value. When that value contains the
        /// marker phrase, a new TelephoneNumberFormatter is added to the inner entry's Behaviors.
        /// If another value with the phrase is set later, a further formatter is added, and none is
        /// removed here.
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty PlaceholderProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(Placeholder), returnType: typeof(string), declaringType: typeof(BorderlessMaterialCustomEntry), propertyChanged: static (sender, oldValue, newValue) =>
        {
            // The null check protects the ToString call. Contains with a string argument compares
            // ordinally, so the match is case-sensitive and works on a substring.
            if(newValue != null && newValue.ToString().Contains("Mobile Number Only*"))
            {
                var formatter = new Shared.Behaviors.TelephoneNumberFormatter();
                // The lambda is static and cannot use this, so the owning control is taken from
                // sender.
                var entry = (BorderlessMaterialCustomEntry)sender;
                entry.MaterialEntry.Behaviors.Add(formatter);
            }
        });

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        /// <summary>
        /// TwoWay is the default mode, so text typed into the control flows back to a bound source
        /// without setting Mode in the binding.
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty TextProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(Text), returnType: typeof(string), declaringType: typeof(BorderlessMaterialCustomEntry), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly global::Microsoft.Maui.Controls.BindableProperty KeyboardTypeProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(KeyboardType), returnType: typeof(global::Microsoft.Maui.Keyboard), declaringType: typeof(BorderlessMaterialCustomEntry));

        public global::Microsoft.Maui.Keyboard KeyboardType
        {
            get => (global::Microsoft.Maui.Keyboard)GetValue(KeyboardTypeProperty);
            set => SetValue(KeyboardTypeProperty, value);
        }

        public static readonly global::Microsoft.Maui.Controls.BindableProperty IsReadOnlyProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(IsReadOnly), returnType: typeof(bool), declaringType: typeof(BorderlessMaterialCustomEntry));

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public static readonly global::Microsoft.Maui.Controls.BindableProperty PlaceholderColorProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(PlaceholderColor), returnType: typeof(global::Microsoft.Maui.Graphics.Color), declaringType: typeof(BorderlessMaterialCustomEntry));

        public global::Microsoft.Maui.Graphics.Color PlaceholderColor
        {
            get => (global::Microsoft.Maui.Graphics.Color)GetValue(PlaceholderColorProperty);
            set => SetValue(PlaceholderColorProperty, value);
        }

        /// <summary>
        /// The command properties use the default OneWay mode, and the handlers below never execute
        /// them.
        /// </summary>
        public static readonly global::Microsoft.Maui.Controls.BindableProperty EntryUnfocusedCommandProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(EntryUnfocusedCommand), returnType: typeof(global::System.Windows.Input.ICommand), declaringType: typeof(BorderlessMaterialCustomEntry));

        public global::System.Windows.Input.ICommand EntryUnfocusedCommand
        {
            get => (global::System.Windows.Input.ICommand)GetValue(EntryUnfocusedCommandProperty);
            set => SetValue(EntryUnfocusedCommandProperty, value);
        }

        public static readonly global::Microsoft.Maui.Controls.BindableProperty EntryTextChangedCommandProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(EntryTextChangedCommand), returnType: typeof(global::System.Windows.Input.ICommand), declaringType: typeof(BorderlessMaterialCustomEntry));

        public global::System.Windows.Input.ICommand EntryTextChangedCommand
        {
            get => (global::System.Windows.Input.ICommand)GetValue(EntryTextChangedCommandProperty);
            set => SetValue(EntryTextChangedCommandProperty, value);
        }

        public static readonly global::Microsoft.Maui.Controls.BindableProperty EntryFocusedCommandProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(EntryFocusedCommand), returnType: typeof(global::System.Windows.Input.ICommand), declaringType: typeof(BorderlessMaterialCustomEntry));

        public global::System.Windows.Input.ICommand EntryFocusedCommand
        {
            get => (global::System.Windows.Input.ICommand)GetValue(EntryFocusedCommandProperty);
            set => SetValue(EntryFocusedCommandProperty, value);
        }

        public static readonly global::Microsoft.Maui.Controls.BindableProperty CommandParameterProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(CommandParameter), returnType: typeof(object), declaringType: typeof(BorderlessMaterialCustomEntry));

        public object CommandParameter
        {
            get => (object)GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public static readonly global::Microsoft.Maui.Controls.BindableProperty IsNumericKeyboardProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: nameof(IsNumericKeyboard), returnType: typeof(bool), declaringType: typeof(BorderlessMaterialCustomEntry));

        public bool IsNumericKeyboard
        {
            get => (bool)GetValue(IsNumericKeyboardProperty);
            set => SetValue(IsNumericKeyboardProperty, value);
        }

        /// <summary>
        /// The label moves only by idiom and platform. A phone scales it to 0.8 and shifts it 10 up
        /// and left, by 26 on Android or 30 on iOS. A tablet shifts it by (-2, -10) without
        /// scaling. Any other idiom or phone platform leaves it unchanged. The animations are not
        /// awaited, so scale and move run together over 250 ms and the method returns at once.
        /// </summary>
        public void ScaleLabelUp()
        {
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    MaterialEntryLabel.ScaleTo(0.8, 250, Easing.Linear);
                    MaterialEntryLabel.TranslateTo(-26, -10, 250, Easing.Linear);
                }
                else if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    MaterialEntryLabel.ScaleTo(0.8, 250, Easing.Linear);
                    MaterialEntryLabel.TranslateTo(-30, -10, 250, Easing.Linear);
                }
            }
            else if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
            {
                MaterialEntryLabel.TranslateTo(-2, -10, 250, Easing.Linear);
            }
        }

        /// <summary>
        /// This resets scale to 1 and offset to (0, 0) on every idiom, so it undoes either branch
        /// of ScaleLabelUp.
        /// </summary>
        public void ScaleLabelDown()
        {
            MaterialEntryLabel.ScaleTo(1, 250, Easing.Linear);
            MaterialEntryLabel.TranslateTo(0, 0, 250, Easing.Linear);
        }

        private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
        {
            // Only the whitespace test decides the result, because it also covers null and empty.
            // For example, text of "   " lowers the label.
            if (string.IsNullOrEmpty(MaterialEntry.Text) || string.IsNullOrWhiteSpace(MaterialEntry.Text))
            {
                ScaleLabelDown();
            }
            else
            {
                ScaleLabelUp();
            }
        }

        private void BorderlessEntry_Focused(object sender, FocusEventArgs e)
        {
            // The label rises on focus even when the entry is empty, so it clears the space where
            // the user types.
            ScaleLabelUp();
        }

        private void MaterialEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This is true for any non-empty text, including whitespace. For example, " " raises
            // the label. Clearing the text leaves the label where it is until the unfocus handler
            // runs.
            if (!string.IsNullOrEmpty(MaterialEntry.Text) || !string.IsNullOrWhiteSpace(MaterialEntry.Text))
            {
                ScaleLabelUp();
            }
        }

        private void BorderlessMaterialCustomEntryGrid_Tapped(object sender, TappedEventArgs e)
        {
            // Tapping anywhere on the grid puts focus in the inner entry, so the label is raised
            // through the entry's focus handling.
            MaterialEntry.Focus();
        }
    }
}
