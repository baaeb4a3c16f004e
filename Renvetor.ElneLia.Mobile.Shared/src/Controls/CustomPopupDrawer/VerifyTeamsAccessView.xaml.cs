/*
 * Shows a pending team invite as a popup and asks for a six-character access code. The verify
 * button stays disabled and grey until the entry holds exactly six characters; the code then
 * becomes the button's command parameter. Focusing the entry lifts the popup toward the top on
 * phones and landscape tablets and floats the label up. Unfocusing restores the centred layout.
 * After the first sizing pass, width changes reset tablet side margins from the display width.
 */
using Renvetor.ELLETEC.Mobile.Core.Animations;
using Renvetor.ELLETEC.Mobile.Core.Pages;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Shared.Renderers;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Devices;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer
{
    public partial class VerifyTeamsAccessView : PopupPage
    {
        public TeamsPendingInvite TeamsPendingInvite
        {
            get; set;
        }
        /// <summary>
        /// Last width seen by OnSizeAllocated; zero means no size has been recorded yet.
        /// </summary>
        private double _width = 0;

        public VerifyTeamsAccessView(object teamsPendingInvite)
        {
            this.InitializeComponent();
            this.BackgroundColor = Color.FromArgb("#80000000");
            // The argument is cast with as, so any other type gives null, and the bindings below
            // then show no name and "File Level Access".
            TeamsPendingInvite = teamsPendingInvite as TeamsPendingInvite;

            ////Initializing AccessCode
            AccessCodeTextFld.Text = string.Empty;
            // Starts in the same disabled state as the TextChanged else branch, since an empty
            // field cannot hold six characters.
            VerifyCodeButton.IsEnabled = false;
            VerifyCodeButton.BackgroundColor = (Color)Application.Current.Resources["AppDisabledColor"];
            VerifyCodeButton.TextColor = (Color)Application.Current.Resources["GrayColor"];

            ////Binding Data
            InviteeAgentName.Text = TeamsPendingInvite?.InvitingAgentName;
            IsFullorFileAccessText.Text = TeamsPendingInvite?.IsFullAccess == true ? "Full Access" : "File Level Access";
        }

        void AccessCodeTextFld_TextChanged(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
        {
            // Only the length is checked, so any six characters enable the button: "12345"
            // disables it, "123456" enables it, "1234567" disables it again.
            if (!string.IsNullOrEmpty(AccessCodeTextFld.Text) && AccessCodeTextFld.Text.Length == 6)
            {
                VerifyCodeButton.IsEnabled = true;
                VerifyCodeButton.BackgroundColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
                VerifyCodeButton.TextColor = (Color)Application.Current.Resources["WhiteColor"];
                // CommandParameter is not cleared in the else branch, so it keeps the last
                // six-character value.
                VerifyCodeButton.CommandParameter = AccessCodeTextFld.Text;
            }
            else
            {
                VerifyCodeButton.IsEnabled = false;
                VerifyCodeButton.BackgroundColor = (Color)Application.Current.Resources["AppDisabledColor"];
                VerifyCodeButton.TextColor = (Color)Application.Current.Resources["GrayColor"];
            }
        }

        /// <summary>
        /// Undoes the top alignment and 30-unit top margin that Focused may have set, returning to
        /// centred with zero top margin.
        /// </summary>
        private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
        {
            parentPopupStack.VerticalOptions = LayoutOptions.Center;

            ////Left Margin: 30 Right Margin: 30 For Android
            if (DeviceInfo.Platform == DevicePlatform.Android)
                parentPopupStack.Margin = new Thickness(30, 0, 30, 0);
            else
                parentPopupStack.Margin = new Thickness(35, 0, 35, 0);

            // IsNullOrWhiteSpace also covers empty text, so blank or whitespace-only input drops
            // the label back to its resting place.
            if (string.IsNullOrEmpty(AccessCodeTextFld.Text) || string.IsNullOrWhiteSpace(AccessCodeTextFld.Text))
            {
                ScaleLabelDown();
            }
            else
            {
                ScaleLabelUp();
            }
        }

        /// <summary>
        /// Both 250 ms animations run together without being awaited, shrinking the label to 80%
        /// and moving it up and left.
        /// </summary>
        public void ScaleLabelUp()
        {
            AccessCode.ScaleTo(0.8, 250, Easing.Linear);
            AccessCode.TranslateTo(-7, -15, 250, Easing.Linear);
        }

        public void ScaleLabelDown()
        {
            AccessCode.ScaleTo(1, 250, Easing.Linear);
            AccessCode.TranslateTo(0, 0, 250, Easing.Linear);
        }

        private void BorderlessEntry_Focused(object sender, FocusEventArgs e)
        {
            //Top Margin: 30 For Phone & Tablets In Landscape Mode
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone || (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet && DeviceDisplay.Current.MainDisplayInfo.Orientation.ToString() == "Landscape"))
            {
                // Portrait tablets skip this block and keep the popup centred.
                parentPopupStack.VerticalOptions = LayoutOptions.Start;
                if (DeviceInfo.Platform == DevicePlatform.Android)
                    parentPopupStack.Margin = new Thickness(30, 30, 30, 0);
                else
                    parentPopupStack.Margin = new Thickness(35, 30, 35, 0);
            }

            ScaleLabelUp();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // The first pass only records the width. Later passes with the same width return
            // early, so margins are recomputed only when the width changes.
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
                    ////Calculating Left & Right Padding: 25% Of Width For Tablets(i.e, Starting From Centre To Left Double=> 25% And Starting From Centre To Right Double=> 25%)
                    int marginForTablets = (int)((DeviceDisplay.Current.MainDisplayInfo.Width/DeviceDisplay.Current.MainDisplayInfo.Density) * 0.25);
                    // With a 1536-pixel display at density 2, the width is 768 units and each side
                    // gets a margin of 192, truncated to an int.
                    parentPopupStack.Margin = new Thickness(marginForTablets, 0, marginForTablets, 0);
                }
                base.OnSizeAllocated(width, height);
            }
        }
    }
}
