/*
 * Shows a modal popup that asks for a quote name or, when the name already exists, a Yes/No
 * "Alert" with the name entry hidden. The constructor fills the entry, cut to 60 characters, and
 * sets which labels show and whether OK is enabled. Each text change copies the text into
 * QuoteInputResult and enables OK only when the text is not empty. OK and Cancel raise the public
 * handler properties, which the caller assigns to react. Focus changes move the popup and animate
 * the QuoteName label, and width changes on tablets recompute the side margins.
 */
#nullable disable
using Microsoft.Maui.Devices;
using Microsoft.Maui.Platform;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.AlertViews;

public partial class SaveQuotePopupView : PopupPage
{
    /// <summary>
    /// The change callback sets ErrorLabel.IsVisible directly; typing non-empty text sets it back
    /// to false.
    /// </summary>
    public static readonly BindableProperty IsValidationLabelVisibleProperty = BindableProperty.Create(
        propertyName: "IsValidationLabelVisible",
        returnType: typeof(bool),
        declaringType: typeof(SaveQuotePopupView),
        defaultValue: false, BindingMode.OneWay,
        propertyChanged: (bindable, value, newValue) => {
            if ((bool)newValue) {
                var stepperView = (SaveQuotePopupView)bindable;
                stepperView.ErrorLabel.IsVisible = true;
            } else {
                var stepperView = (SaveQuotePopupView)bindable;
                stepperView.ErrorLabel.IsVisible = false;
            }
        });

    /// <summary>
    /// Registered under the name "QuoteInputResult"; the callback writes each new value into the
    /// entry, so setting the property from outside replaces the entry text.
    /// </summary>
    public static readonly BindableProperty TextInputResultProperty = BindableProperty.Create(
        propertyName: "QuoteInputResult",
        returnType: typeof(string),
        declaringType: typeof(SaveQuotePopupView),
        defaultValue: string.Empty, BindingMode.OneWay,
        propertyChanged: (bindable, value, newValue) => {
            var stepperView = (SaveQuotePopupView)bindable;
            stepperView.QuoteNameTextFld.Text = (string)newValue;
        });

    /// <summary>
    /// Raised with the popup as sender; if left null, pressing the button does nothing.
    /// </summary>
    public EventHandler OkButtonEventHandler { get; set; }
    public EventHandler CancelButtonEventHandler { get; set; }
    private double _width = 0;
    public SaveQuotePopupView(bool isWarningEnabled, string existingQuoteName, bool isQuoteNameExist) {
        try {
            InitializeComponent();
            BackgroundColor = Color.FromArgb("#80000000");
            OkButton.Released += OkButton_Clicked; ;
            CancelButton.Released += CancelButton_Clicked;
            // A 75-character name keeps its first 60 characters; null stays null.
            QuoteNameTextFld.Text = existingQuoteName?.Length > 60 ? existingQuoteName.Substring(0, 60) : existingQuoteName;
            WarningMessageLabel.IsVisible = isQuoteNameExist;
            MessageLabel.IsVisible = isWarningEnabled;
            MaxLabel.IsVisible = isWarningEnabled;
            // Tested on the untruncated name, so a name of only spaces still enables OK.
            OkButton.IsEnabled = !string.IsNullOrEmpty(existingQuoteName);
            OkButton.TextColor = OkButton.IsEnabled ? (Color)Application.Current.Resources["backgroundColor"] : (Color)Application.Current.Resources["GrayColor"];
            // Called with nulls to centre the popup and put the label in the raised position when
            // the entry already has text.
            BorderlessEntry_Unfocused(null, null);
            // An existing name turns the popup into a Yes/No question and hides the entry stack.
            if (isQuoteNameExist) {
                OkButton.Text = "Yes";
                CancelButton.Text = "No";
                QuoteNameTextFldStack.IsVisible = false;
                TitleLabel.Text = "Alert";
            }
        } catch (Exception) {
        }
    }

    public bool IsValidationLabelVisible {
        get => (bool)GetValue(IsValidationLabelVisibleProperty);
        set => SetValue(IsValidationLabelVisibleProperty, value);
    }

    public string QuoteInputResult {
        get => (string)GetValue(TextInputResultProperty);
        set => SetValue(TextInputResultProperty, value);
    }

    private void QuoteNameTextFld_TextChanged(object sender, TextChangedEventArgs e) {
        QuoteInputResult = ((Entry)sender).Text;
        if (!string.IsNullOrEmpty(QuoteInputResult)) {
            IsValidationLabelVisible = false;
            OkButton.IsEnabled = true;
            OkButton.TextColor = (Color)Application.Current.Resources["backgroundColor"];
        } else {
            OkButton.IsEnabled = false;
            OkButton.TextColor = (Color)Application.Current.Resources["GrayColor"];
        }
        var QuoteNameTextFld = (Entry)sender;
        // Typing a 61st character puts back e.OldTextValue, which keeps the text at 60 characters.
        if (QuoteNameTextFld.Text.Length > 60) {
            QuoteNameTextFld.Text = e.OldTextValue;
        }
    }

    private void OkButton_Clicked(object sender, EventArgs e) {
        OkButtonEventHandler?.Invoke(this, e);
    }

    void CancelButton_Clicked(object sender, EventArgs e) {
        CancelButtonEventHandler?.Invoke(this, e);
    }

    private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e) {
        parentPopupStack.VerticalOptions = LayoutOptions.Center;
        if (DeviceInfo.Platform == DevicePlatform.Android)
            parentPopupStack.Margin = new Thickness(30, 0, 30, 0);
        else
            parentPopupStack.Margin = new Thickness(35, 0, 35, 0);
        // IsNullOrWhiteSpace also covers empty text, so text of only spaces lowers the label too.
        if (string.IsNullOrEmpty(QuoteNameTextFld.Text) || string.IsNullOrWhiteSpace(QuoteNameTextFld.Text)) {
            ScaleLabelDown();
        } else {
            ScaleLabelUp();
        }
    }

    /// <summary>
    /// Shrinks the label to 0.8 and lifts it 10 units over 250 ms; ScaleLabelDown reverses both.
    /// </summary>
    public void ScaleLabelUp() {
        QuoteName.ScaleTo(0.8, 250, Easing.Linear);
        QuoteName.TranslateTo(0, -10, 250, Easing.Linear);
    }

    public void ScaleLabelDown() {
        QuoteName.ScaleTo(1.0, 250, Easing.Linear);
        QuoteName.TranslateTo(0, 0, 250, Easing.Linear);
    }

    private void BorderlessEntry_Focused(object sender, FocusEventArgs e) {
        // Phones, and tablets whose orientation name is "Landscape", pin the popup near the top
        // with a 100-unit top margin; ScaleLabelUp runs on every device.
        if ((DeviceInfo.Current.Idiom == DeviceIdiom.Phone) || ((DeviceInfo.Current.Idiom == DeviceIdiom.Tablet) && (DeviceDisplay.Current.MainDisplayInfo.Orientation.ToString() == "Landscape"))) {
            parentPopupStack.VerticalOptions = LayoutOptions.Start;
            if (DeviceInfo.Platform == DevicePlatform.Android)
                parentPopupStack.Margin = new Thickness(30, 100, 30, 0);
            else
                parentPopupStack.Margin = new Thickness(35, 100, 35, 0);
        }
        ScaleLabelUp();
    }

    protected override void OnSizeAllocated(double width, double height) {
        // The first allocation only records the width, and only later width changes run the rest
        // of the method.
        if (_width == 0) {
            _width = width;
        } else if (_width != width) {
            _width = width;
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet) {
                // Side margin is a quarter of the display width in device-independent units, e.g.
                // 1536 px at density 2 gives 768 × 0.25 = 192.
                var margin = (int)(DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density * 0.25);
                parentPopupStack.Margin = new Thickness(margin, 0, margin, 0);
            }
            base.OnSizeAllocated(width, height);
        }
    }
}
