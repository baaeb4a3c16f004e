/*
 * Entry subclass that declares four bindable properties and announces its focus changes app-wide.
 * Each instance subscribes to its own Focused and Unfocused events and sends an empty string
 * through the default weak-reference messenger, using the token "FocusEntry" or "UnFocusEntry".
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Renvetor.ElneLia.Mobile.Shared.Renderers
{
    public class BorderlessEntry : Entry
    {
        public static readonly BindableProperty IsNumericKeyboardProperty =
              BindableProperty.Create(nameof(IsNumericKeyboard), typeof(bool), typeof(BorderlessEntry), false);

        /// <summary>
        /// Defaults to transparent, so an entry with no TintColor set carries no visible tint
        /// value.
        /// </summary>
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(BorderlessEntry),
                Colors.Transparent);

        public static readonly BindableProperty IsNegativeAllowedProperty =
            BindableProperty.Create(nameof(IsNegativeAllowed), typeof(bool), typeof(BorderlessEntry), false);

        /// <summary>
        /// No default value is given, so CommandParameter starts as null.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(BorderlessEntry));

        public BorderlessEntry() : base()
        {
            // The instance subscribes to its own events, so every BorderlessEntry broadcasts focus
            // changes from construction onward without any setup by the caller.
            Focused += BorderlessEntry_Focused;
            Unfocused += BorderlessEntry_Unfocused;
        }

        private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
        {
            // The payload is always empty, so receivers registered on these tokens can tell focus
            // from unfocus only by the token. They also cannot tell which entry sent the message.
            WeakReferenceMessenger.Default.Send("", "UnFocusEntry");
        }

        private void BorderlessEntry_Focused(object sender, FocusEventArgs e)
        {
            WeakReferenceMessenger.Default.Send("", "FocusEntry");
        }

        public bool IsNumericKeyboard
        {
            get => (bool)GetValue(IsNumericKeyboardProperty);
            set => SetValue(IsNumericKeyboardProperty, value);
        }

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        public bool IsNegativeAllowed
        {
            get => (bool)GetValue(IsNegativeAllowedProperty);
            set => SetValue(IsNegativeAllowedProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
    }
}
