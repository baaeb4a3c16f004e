/*
 * Builds, in code, the DataTemplate for one invite card. The card has a status column with a
 * coloured icon and text, a details column with the name, mobile, a "Sent to" email link and a
 * "Sent on" date with a resend link, and a menu column. Item fields bind to each card's own
 * BindingContext. The three tap commands bind through fullaccessView's BindingContext, so they
 * reach the view's model with either the email or the whole item as parameter. FindResource
 * resolves fonts and colours, first from this view's resources and then from the application's.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace PowerSnap.Templates;

public partial class FullAccessView : ContentView
{
    /// <summary>
    /// Shared by the email and resend labels so both links look the same.
    /// </summary>
    private static readonly Color LinkColor = Color.FromArgb("#3366CC");

    /// <summary>
    /// Because the loader method is the template factory, each item gets its own new view tree
    /// rather than a shared one.
    /// </summary>
    private DataTemplate CreateInviteCardTemplate() => new DataTemplate(LoadInviteCardTemplate);

    /// <summary>
    /// Builds the tree from the inside out: labels, then the inner grids, then a three-column card
    /// grid inside a shadowed frame, then an outer stack layout.
    /// </summary>
    private View LoadInviteCardTemplate()
    {
        // Colour comes from the item's CircleColor binding while the glyph stays fixed, so the
        // status is shown by colour alone.
        var statusIcon = new Label
        {
            Margin = new Thickness(0),
            BackgroundColor = Colors.Transparent,
            Text = "\uF111",
            FontFamily = FindResource<string>("FontAwesomeSolid"),
            FontSize = 35,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };
        statusIcon.SetBinding(Label.TextColorProperty, "CircleColor");

        var statusLabel = new Label
        {
            Margin = new Thickness(0, 5, 0, 0),
            FontSize = 14,
            TextColor = FindResource<Color>("TextDefaultColor"),
            FontFamily = FindResource<string>("NunitoSemiBold"),
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        statusLabel.SetBinding(Label.TextProperty, "InviteStatus");

        var statusLayout = new StackLayout
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Margin = new Thickness(10, 10, 0, 10),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Children = { statusIcon, statusLabel }
        };

        var nameLabel = new Label
        {
            Margin = new Thickness(0),
            FontSize = 16,
            TextColor = FindResource<Color>("TextDefaultColor"),
            FontFamily = FindResource<string>("NunitoExtraBold"),
            LineBreakMode = LineBreakMode.TailTruncation
        };
        nameLabel.SetBinding(Label.TextProperty, "InvitedAgentName");

        var mobileLabel = new Label
        {
            Margin = new Thickness(0),
            FontSize = 14,
            TextColor = FindResource<Color>("TextDefaultColor"),
            FontFamily = FindResource<string>("NunitoRegular"),
            LineBreakMode = LineBreakMode.TailTruncation
        };
        // The string format prefixes the bound value, so "5550100" displays as "Mobile: 5550100".
        mobileLabel.SetBinding(Label.TextProperty, new Binding("InvitedAgentMobileNumber", stringFormat: "Mobile: {0}"));

        var sentToLabel = new Label
        {
            Margin = new Thickness(0),
            FontSize = 14,
            TextColor = FindResource<Color>("TextDefaultColor"),
            FontFamily = FindResource<string>("NunitoRegular"),
            Text = "Sent to: "
        };

        var emailTap = new TapGestureRecognizer();
        // Resolving the command through fullaccessView's BindingContext reaches the view's model,
        // not the item. The parameter is the item's email.
        emailTap.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding("BindingContext.EmailTappedCommand", source: fullaccessView));
        emailTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "InvitedAgentEmail");

        var emailLabel = new Label
        {
            Margin = new Thickness(0),
            FontSize = 14,
            TextColor = LinkColor,
            FontFamily = FindResource<string>("NunitoRegular"),
            TextDecorations = TextDecorations.Underline,
            LineBreakMode = LineBreakMode.TailTruncation
        };
        emailLabel.SetBinding(Label.TextProperty, "InvitedAgentEmail");
        emailLabel.GestureRecognizers.Add(emailTap);

        // The Auto column fits "Sent to: " exactly, and the Star column gives the email the rest
        // of the width, where tail truncation applies.
        var sentToGrid = new Grid
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            }
        };
        sentToGrid.Add(sentToLabel, 0);
        sentToGrid.Add(emailLabel, 1);

        var sentOnLabel = new Label
        {
            Margin = new Thickness(0),
            FontSize = 14,
            TextColor = FindResource<Color>("TextDefaultColor"),
            FontFamily = FindResource<string>("NunitoRegular"),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            MaxLines = 1
        };
        sentOnLabel.SetBinding(Label.TextProperty, new Binding("InvitedDate", stringFormat: "Sent on: {0}"));

        var resendTap = new TapGestureRecognizer();
        resendTap.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding("BindingContext.ResendInviteButtonTappedCommand", source: fullaccessView));
        // The path "." passes the whole bound item as the command parameter.
        resendTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

        var resendLabel = new Label
        {
            Margin = new Thickness(0),
            FontSize = 14,
            TextColor = LinkColor,
            TextDecorations = TextDecorations.Underline,
            FontFamily = FindResource<string>("NunitoRegular"),
            Text = "Resend Invite",
            HorizontalOptions = LayoutOptions.EndAndExpand,
            LineBreakMode = LineBreakMode.TailTruncation
        };
        // The resend link is shown only while the item's ShowResendInvite is true.
        resendLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowResendInvite");
        resendLabel.GestureRecognizers.Add(resendTap);

        var sentOnGrid = new Grid
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            }
        };
        sentOnGrid.Add(sentOnLabel, 0);
        sentOnGrid.Add(resendLabel, 1);

        // Four Auto rows stack name, mobile, sent-to and sent-on in one column with no spacing.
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
                new RowDefinition(GridLength.Auto)
            }
        };
        detailsGrid.Add(nameLabel, 0, 0);
        detailsGrid.Add(mobileLabel, 0, 1);
        detailsGrid.Add(sentToGrid, 0, 2);
        detailsGrid.Add(sentOnGrid, 0, 3);

        var menuIcon = new Label
        {
            Margin = new Thickness(5, 10, 15, 10),
            HorizontalOptions = LayoutOptions.EndAndExpand,
            BackgroundColor = Colors.Transparent,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Text = "\uF142",
            FontFamily = FindResource<string>("FontAwesomeSolid")
        };
        // A dynamic resource follows later changes to "backgroundColor", unlike FindResource
        // values, which are read once when the card is built.
        menuIcon.SetDynamicResource(Label.TextColorProperty, "backgroundColor");

        // The tap is attached to menuLayout, not the icon, so the whole layout area responds and
        // passes the item.
        var menuTap = new TapGestureRecognizer();
        menuTap.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding("BindingContext.InviteCardPowerButtonTappedCommand", source: fullaccessView));
        menuTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

        var menuLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.EndAndExpand,
            BackgroundColor = Colors.Transparent,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Children = { menuIcon }
        };
        menuLayout.GestureRecognizers.Add(menuTap);

        // The status column is fixed at 72 units, details take the remaining width, and the menu
        // column sizes to its icon.
        var cardGrid = new Grid
        {
            RowSpacing = 0,
            Padding = new Thickness(0, 8, 0, 8),
            ColumnSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(72)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        cardGrid.Add(statusLayout, 0);
        cardGrid.Add(detailsGrid, 1);
        cardGrid.Add(menuLayout, 2);

        var cardFrame = new Frame
        {
            CornerRadius = 10,
            HasShadow = true,
            BackgroundColor = FindResource<Color>("WhiteColor"),
            Padding = new Thickness(0),
            Margin = new Thickness(0, 0, 0, 0),
            Content = cardGrid
        };

        // The outer padding of 5 above and below spaces consecutive cards apart.
        return new StackLayout
        {
            Padding = new Thickness(1, 5, 1, 5),
            BackgroundColor = Colors.White,
            VerticalOptions = LayoutOptions.StartAndExpand,
            Children = { cardFrame }
        };
    }

    /// <summary>
    /// Checks this view's Resources first, so a local key overrides an application-wide one. A key
    /// missing from both returns default(T), which is null for strings and Color.
    /// </summary>
    private T FindResource<T>(string key)
    {
        if (Resources.TryGetValue(key, out var value) ||
            (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
        {
            // An OnPlatform<T> value is converted to the current platform's value. Any other value
            // is cast directly, which throws InvalidCastException if its type is not T.
            return value is OnPlatform<T> onPlatform ? (T)onPlatform : (T)value;
        }

        return default!;
    }
}
