/*
 * Shows a popup that asks for one line of text, with a title, a floating placeholder label, a
 * validation message and OK and Cancel buttons. Text typed in the entry flows into the
 * TextInputResult bindable property, and setting that property writes back into the entry. The
 * buttons' Released events go to handlers the caller assigns, so the caller decides what OK and
 * Cancel do. The focus, unfocus and text-change handlers move the popup and animate the
 * placeholder label up or down, and width changes on tablets recompute the side margins.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls.Shapes;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.AlertViews;


public partial class InputTextOkCancelView : PopupPage
{
    public bool IsValidationLabelVisible
    {
        get => (bool)GetValue(IsValidationLabelVisibleProperty);
        set => SetValue(IsValidationLabelVisibleProperty, value);
    }

    /// <summary>
    /// BindableProperty only runs this callback when the value actually changes, and it sets
    /// ValidationLabel's visibility to match the new value.
    /// </summary>
    public static readonly BindableProperty IsValidationLabelVisibleProperty =
    BindableProperty.Create("IsValidationLabelVisible", typeof(bool), typeof(InputTextOkCancelView), false, BindingMode.TwoWay, null, (bindable, value, newValue) =>
    {
        var _inputTextOkCancelView = bindable as InputTextOkCancelView;
        bool _isValidationLabelVisible = (bool)newValue;
        if (_isValidationLabelVisible)
        {
            _inputTextOkCancelView.ValidationLabel.IsVisible = true;
        }
        else
        {
            _inputTextOkCancelView.ValidationLabel.IsVisible = false;
        }
    });

    public string TextInputResult
    {
        get => (string)GetValue(TextInputResultProperty);
        set => SetValue(TextInputResultProperty, value);
    }

    /// <summary>
    /// Writing into InputTextEntry.Text raises TextChanged, which sets this property again with the
    /// same string, so no further callback follows and the loop stops there.
    /// </summary>
    public static readonly BindableProperty TextInputResultProperty =
    BindableProperty.Create("TextInputResult", typeof(string), typeof(InputTextOkCancelView), string.Empty, BindingMode.TwoWay, null, (bindable, value, newValue) =>
    {
        var _inputTextOkCancelView = bindable as InputTextOkCancelView;
        _inputTextOkCancelView.InputTextEntry.Text = (string)newValue;
    });

    /// <summary>
    /// The popup raises these with itself as the sender, so a handler can read TextInputResult or
    /// set IsValidationLabelVisible. While a handler is unset, its button does nothing.
    /// </summary>
    public EventHandler OkButtonEventHandler
    {
        get;
        set;
    }

    public EventHandler CancelButtonEventHandler
    {
        get;
        set;
    }

    /// <summary>
    /// Last width seen by OnSizeAllocated; zero means no allocation yet.
    /// </summary>
    double _width = 0;

    public InputTextOkCancelView
        (
            string titleText,
            string placeHolderText,
            string okButtonText,
            string cancelButtonText,
            string validationLabelText
        )
    {
        try
        {
            InitializeComponent();
            // ARGB value for half-transparent black, which dims whatever lies behind the popup.
            BackgroundColor = Color.FromArgb("#80000000");
        }
        catch(System.Exception)
        {

        }
        TitleLabel.Text = titleText;
        InputTextOkCancelViewLabel.Text = placeHolderText;
        OkButton.Text = okButtonText;
        CancelButton.Text = cancelButtonText;
        ValidationLabel.Text = validationLabelText;

        OkButton.Released += OkButton_Clicked;
        CancelButton.Released += CancelButton_Clicked;
        InputTextEntry.TextChanged += InputTextEntry_TextChanged;
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            FrameView.StrokeShape = new RoundRectangle()
            {
                CornerRadius = new Microsoft.Maui.CornerRadius(5)
            };
        }
        else
        {
            FrameView.StrokeShape = new RoundRectangle()
            {
                CornerRadius = new Microsoft.Maui.CornerRadius(5)
            };
        }
    }

    private void InputTextEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        TextInputResult = (sender as Entry).Text;

        // Typing only hides the validation label. Showing it is left to whoever sets
        // IsValidationLabelVisible.
        if (!string.IsNullOrEmpty(TextInputResult))
            IsValidationLabelVisible = false;
    }

    private void OkButton_Clicked(object sender, EventArgs e)
    {
        OkButtonEventHandler?.Invoke(this, e);
    }

    private void CancelButton_Clicked(object sender, EventArgs e)
    {
        CancelButtonEventHandler?.Invoke(this, e);
    }

    /// <summary>
    /// Undoes the top-pinned layout from BorderlessEntry_Focused. The label stays raised only when
    /// the entry holds non-whitespace text.
    /// </summary>
    private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
    {
        parentPopupStack.VerticalOptions = LayoutOptions.Center;

        if (DeviceInfo.Platform == DevicePlatform.Android)
            parentPopupStack.Margin = new Thickness(30, 0, 30, 0);
        else
            parentPopupStack.Margin = new Thickness(35, 0, 35, 0);

        if (string.IsNullOrEmpty(InputTextEntry.Text) || string.IsNullOrWhiteSpace(InputTextEntry.Text))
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
            ScaleLabelUp();
    }

    private void BorderlessEntry_Focused(object sender, FocusEventArgs e)
    {
        // The orientation is checked by comparing the enum's name with "Landscape". Portrait
        // tablets and other idioms keep the centred layout.
        if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone || ((DeviceInfo.Current.Idiom == DeviceIdiom.Tablet &&
            DeviceDisplay.Current.MainDisplayInfo.Orientation.ToString() == "Landscape")))
        {
            parentPopupStack.VerticalOptions = LayoutOptions.Start;

            if (DeviceInfo.Platform == DevicePlatform.Android)
                parentPopupStack.Margin = new Thickness(30, 100, 30, 0);
            else
                parentPopupStack.Margin = new Thickness(35, 100, 35, 0);
        }

        ScaleLabelUp();
    }

    /// <summary>
    /// Animations run for 250 ms and are not awaited. Phones on Android or iOS shrink the label to
    /// 0.8 scale and shift it left and 10 units up, while tablets only shift it. Other idioms and
    /// platforms leave it unchanged.
    /// </summary>
    public void ScaleLabelUp()
    {
        if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                InputTextOkCancelViewLabel.ScaleTo(0.8, 250, Easing.Linear);
                InputTextOkCancelViewLabel.TranslateTo(-22, -10, 250, Easing.Linear);
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                InputTextOkCancelViewLabel.ScaleTo(0.8, 250, Easing.Linear);
                InputTextOkCancelViewLabel.TranslateTo(-27, -10, 250, Easing.Linear);
            }
        }
        else if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
        {
            InputTextOkCancelViewLabel.TranslateTo(-1, -10, 250, Easing.Linear);
        }
    }

    /// <summary>
    /// Returns the label to scale 1 and zero offset on every idiom, reversing either branch of
    /// ScaleLabelUp.
    /// </summary>
    public void ScaleLabelDown()
    {
        InputTextOkCancelViewLabel.ScaleTo(1, 250, Easing.Linear);
        InputTextOkCancelViewLabel.TranslateTo(0, 0, 250, Easing.Linear);
    }

    private void InputTextOkCancelViewGrid_Tapped(object sender, TappedEventArgs e)
    {
        InputTextEntry.Focus();
    }

    /// <summary>
    /// The first allocation only records the width, and later calls with an unchanged width return
    /// early. On a changed width, tablets get side margins of a quarter of the screen width in
    /// device-independent units. For example, 1600 px at density 2 gives 800 × 0.25 = 200 on each
    /// side.
    /// </summary>
    protected override void OnSizeAllocated(double width, double height)
    {
        if (_width == 0)
        {
            _width = width;
        }
        else
        {
            if (_width == width) return;

            _width = width;
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                var _marginLeftRight = (int)((DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density) * 0.25);
                parentPopupStack.Margin = new Thickness(_marginLeftRight, 0, _marginLeftRight, 0);
            }

            base.OnSizeAllocated(width, height);
        }
    }
}
