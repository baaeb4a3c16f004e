/*
 * Builds, in code, the visual tree for one invite card: a fixed-width status column, a five-row
 * details block and a tap area on the right, wrapped in a CompanyAreaFrame inside a ShadowFrame.
 * Labels bind to properties of the item that becomes the card's BindingContext. The three tap
 * gestures bind their commands through the element named filelevelView, so they reach commands on
 * that view's BindingContext rather than on the item. FindResource and FindByName both walk
 * parentValues in order and return the first match. Resources are read once, when the card is
 * built, except the power glyph color, which stays dynamic.
 */
#pragma warning disable

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using PowerSnap.Controls;

namespace PowerSnap.Templates;

public partial class FileLevelView : global::Microsoft.Maui.Controls.ContentView
{
    private sealed partial class InviteCardTemplate
    {
        /// <summary>
        /// Returns a fresh root StackLayout each time it is called, so every card gets its own
        /// controls and gesture recognizers. Children are placed in grid cells with Grid.SetRow and
        /// Grid.SetColumn before they are added to their grids.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The glyph's color comes from the item's CircleColor, so the same text renders in a
            // per-item color above the status text.
            var circleLabel = new Label
            {
                Margin = new Thickness(0),
                BackgroundColor = Colors.Transparent,
                Text = "\uF111",
                FontFamily = (string)FindResource("FontAwesomeSolid"),
                FontSize = 35,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            circleLabel.SetBinding(Label.TextColorProperty, "CircleColor");

            var statusLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 14,
                TextColor = (Color)FindResource("TextDefaultColor"),
                FontFamily = (string)FindResource("NunitoSemiBold"),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            statusLabel.SetBinding(Label.TextProperty, "InviteStatus");

            // The left margin of 10 and the zero right margin keep the status block inside the
            // 72-unit first column of cardGrid.
            var statusStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10, 10, 0, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { circleLabel, statusLabel }
            };
            Grid.SetColumn(statusStack, 0);

            // Tail truncation keeps each detail row to a single line, so the Auto row heights stay
            // predictable when names or addresses are long.
            var agentNameLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 16,
                TextColor = (Color)FindResource("TextDefaultColor"),
                FontFamily = (string)FindResource("NunitoExtraBold"),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            agentNameLabel.SetBinding(Label.TextProperty, "InvitedAgentName");
            Grid.SetRow(agentNameLabel, 0);

            var addressLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 14,
                TextColor = (Color)FindResource("TextDefaultColor"),
                FontFamily = (string)FindResource("NunitoRegular"),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            addressLabel.SetBinding(Label.TextProperty, "InvitedPropertyAddress");
            Grid.SetRow(addressLabel, 1);

            var mobileLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 14,
                TextColor = (Color)FindResource("TextDefaultColor"),
                FontFamily = (string)FindResource("NunitoRegular"),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // The format is applied to the bound value, so a mobile number of 555 displays as
            // "Mobile: 555".
            mobileLabel.SetBinding(Label.TextProperty, "InvitedAgentMobileNumber", stringFormat: "Mobile: {0}");
            Grid.SetRow(mobileLabel, 2);

            var sentToLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 14,
                TextColor = (Color)FindResource("TextDefaultColor"),
                FontFamily = (string)FindResource("NunitoRegular"),
                Text = "Sent to: "
            };
            Grid.SetColumn(sentToLabel, 0);

            // The hard-coded blue and the underline mark the email as tappable; it sits in the
            // Star column, so it takes the width left after "Sent to: " and truncates there.
            var emailLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 14,
                TextColor = new Color(0.2f, 0.4f, 0.8f, 1f),
                FontFamily = (string)FindResource("NunitoRegular"),
                TextDecorations = TextDecorations.Underline,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            emailLabel.SetBinding(Label.TextProperty, "InvitedAgentEmail");
            Grid.SetColumn(emailLabel, 1);

            var emailTap = new TapGestureRecognizer();
            // The path starts at the named view's BindingContext, so the command resolves against
            // that context even though this label's own BindingContext is the card item.
            emailTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.EmailTappedCommand", source: FindByName("filelevelView")));
            // The command receives only the email string, not the whole item.
            emailTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "InvitedAgentEmail");
            emailLabel.GestureRecognizers.Add(emailTap);

            // The Auto column sizes to the "Sent to: " text, and the Star column gives the email
            // the remaining width.
            var sentToGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                },
                Children = { sentToLabel, emailLabel }
            };
            Grid.SetRow(sentToGrid, 3);

            var sentOnLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 14,
                TextColor = (Color)FindResource("TextDefaultColor"),
                FontFamily = (string)FindResource("NunitoRegular"),
                HorizontalOptions = LayoutOptions.Start,
                MaxLines = 1
            };
            // The date is formatted with the binding's default string conversion, for example
            // "Sent on: " followed by InvitedDate's ToString result.
            sentOnLabel.SetBinding(Label.TextProperty, "InvitedDate", stringFormat: "Sent on: {0}");

            var resendLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 14,
                TextColor = new Color(0.2f, 0.4f, 0.8f, 1f),
                TextDecorations = TextDecorations.Underline,
                FontFamily = (string)FindResource("NunitoRegular"),
                Text = "Resend Invite",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // When ShowResendInvite is false the link is hidden and the horizontal stack shows
            // only the sent-on text.
            resendLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowResendInvite");

            var resendTap = new TapGestureRecognizer();
            resendTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ResendInviteButtonTappedCommand", source: FindByName("filelevelView")));
            // The "." path passes the whole card item as the parameter, so the command can tell
            // which invite to resend.
            resendTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            resendLabel.GestureRecognizers.Add(resendTap);

            var sentOnStack = new StackLayout
            {
                Margin = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Children = { sentOnLabel, resendLabel }
            };
            Grid.SetRow(sentOnStack, 4);

            // Five Auto rows hold, in order, the agent name, address, mobile, sent-to row and
            // sent-on row. Zero spacing keeps the rows tight.
            var detailsGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(8, 10, 10, 10),
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                Children = { agentNameLabel, addressLabel, mobileLabel, sentToGrid, sentOnStack }
            };
            Grid.SetColumn(detailsGrid, 1);

            var powerStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(powerStack, 2);

            // The gesture is on the stack rather than the label, so taps on the label's margins
            // also count, which widens the hit area.
            var powerTap = new TapGestureRecognizer();
            powerTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.InviteCardPowerButtonTappedCommand", source: FindByName("filelevelView")));
            powerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            powerStack.GestureRecognizers.Add(powerTap);

            var powerLabel = new Label
            {
                Margin = new Thickness(5, 10, 15, 10),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "\uF142",
                FontFamily = (string)FindResource("FontAwesomeSolid")
            };
            // A dynamic resource updates the text color if the "backgroundColor" resource is
            // replaced later. The FindResource values above are fixed once the card is built.
            powerLabel.SetDynamicResource(Label.TextColorProperty, "backgroundColor");
            powerStack.Children.Add(powerLabel);

            // Column widths are 72 for status, Star for details and Auto for the power glyph, so
            // the details column absorbs any width changes.
            var cardGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(72)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                Children = { statusStack, detailsGrid, powerStack }
            };

            // Properties are set through their bindable properties. The content is set last, so
            // the frame wraps cardGrid with 8 units of vertical padding and rounded corners of 10.
            var companyFrame = new CompanyAreaFrame();
            companyFrame.SetValue(CompanyAreaFrame.CornerRadiusProperty, new CornerRadius(10));
            companyFrame.SetValue(Microsoft.Maui.Controls.Frame.HasShadowProperty, true);
            companyFrame.BackgroundColor = (Color)FindResource("WhiteColor");
            companyFrame.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new Thickness(0, 8, 0, 8));
            companyFrame.SetValue(View.MarginProperty, new Thickness(0));
            companyFrame.SetValue(ContentView.ContentProperty, cardGrid);

            // The shadow frame adds no padding or margin of its own and starts with IsSelected
            // false. It simply wraps the rounded company frame.
            var shadowFrame = new ShadowFrame();
            shadowFrame.SetValue(View.MarginProperty, new Thickness(0));
            shadowFrame.SetValue(Microsoft.Maui.Controls.Frame.HasShadowProperty, true);
            shadowFrame.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new Thickness(0));
            shadowFrame.SetValue(ShadowFrame.IsSelectedProperty, false);
            shadowFrame.SetValue(ContentView.ContentProperty, companyFrame);

            // The outer padding of 1 horizontally and 5 vertically leaves room around the shadowed
            // frame and spaces adjacent cards apart.
            var root = new StackLayout
            {
                Padding = new Thickness(1, 5, 1, 5),
                BackgroundColor = Colors.White
            };
            root.Children.Add(shadowFrame);
            return root;
        }

        /// <summary>
        /// Checks the Resources of each VisualElement in parentValues in order and returns the
        /// first hit. It then falls back to the application's resources, and returns null when
        /// neither has the key. Callers cast the result, so a missing key leaves the string or
        /// Color property null.
        /// </summary>
        private object FindResource(string key)
        {
            foreach (var parent in parentValues)
            {
                if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                    return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue is OnPlatform<string> onPlatform ? (string)onPlatform : appValue;

            return null;
        }

        /// <summary>
        /// Searches the name scope of each Element in parentValues in order and returns the first
        /// object registered under the name. It returns null when none matches, which leaves the
        /// command bindings above with a null source.
        /// </summary>
        private object FindByName(string name)
        {
            foreach (var parent in parentValues)
            {
                if (parent is Element element && element.FindByName(name) is object found)
                    return found;
            }

            return null;
        }
    }
}
