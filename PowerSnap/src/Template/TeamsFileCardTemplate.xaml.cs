/*
 * Builds, in code, a tappable file card for a bound item, with one layout for Android and another
 * for iOS. InitializeComponent builds both variants and lets OnPlatform hand the stack the one for
 * the running platform. Each variant has three columns: a selection strip, a status column and an
 * address column, with a SAMPLE watermark laid over the address column. The static label factories
 * are shared by both variants and pull styles, fonts, colors and converters from application
 * resources through GetResource. The tap gesture needs TeamsFileCardTemplateView to be set before
 * either card is built.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using PowerSnap.Controls;
using Renvetor.ElneLia.Mobile.Shared.Controls;
using CustomFrame = PowerSnap.Controls.CustomFrame;
using System;
using System.Collections.Generic;

namespace PowerSnap.Template;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TeamsFileCardTemplate : ContentView
{
    /// <summary>
    /// TeamsFileCardTemplateView is assigned first because CreateTapGesture uses it as its binding
    /// source, and both Build methods call CreateTapGesture. Both cards are built here, whatever
    /// the platform. Casting the OnPlatform to View then selects the card that matches the running
    /// platform.
    /// </summary>
    private void InitializeComponent()
    {
        TeamsFileCardTemplateView = this;

        var platformContent = new OnPlatform<View>();
        platformContent.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = BuildAndroidCard() });
        platformContent.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = BuildIosCard() });

        var stack = new StackLayout();
        SetAutomationBinding(stack, "FileCardTemplateStack{0}");
        stack.Children.Add((View)platformContent);

        Content = stack;
    }

    /// <summary>
    /// Android card: a rounded, shadowed white Frame around a grid with one fixed 70-unit row. The
    /// grid itself carries the tap gesture.
    /// </summary>
    private View BuildAndroidCard()
    {
        var frame = new Frame
        {
            CornerRadius = 10,
            Padding = new Thickness(0),
            Margin = new Thickness(0, 0, 0, 0),
            HasShadow = true,
            BackgroundColor = (Color)GetResource("WhiteColor")
        };
        SetAutomationBinding(frame, "FileCardTemplateFrame{0}");

        // The columns are a 20-unit selection strip, an Auto-width status column, and the address
        // column, which takes the remaining width.
        var grid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            RowDefinitions = { new RowDefinition { Height = new GridLength(70) } },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(20) },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        SetAutomationBinding(grid, "FileCardTemplateGrid{0}");
        grid.GestureRecognizers.Add(CreateTapGesture());

        // The strip is shown only while the item's IsSelected is true. Its negative margins push
        // it one unit past the cell at the top and left and two units at the bottom, so it meets
        // the outer frame's edges.
        var selectionFrame = new CustomFrame
        {
            Margin = new Thickness(-1, -1, 0, -2),
            HasShadow = false,
            BorderColor = Colors.Transparent
        };
        SetAutomationBinding(selectionFrame, "FileCardTemplateInnerFrame{0}");
        selectionFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
        Grid.SetColumn(selectionFrame, 0);
        // The corner values are top-left 10, top-right 0, bottom-left 10 and bottom-right 0. This
        // rounds only the left corners, matching the outer frame's radius of 10.
        selectionFrame.SetValue(CustomFrame.CornerRadiusProperty, new CornerRadius(10, 0, 10, 0));
        // The color is a dynamic resource, so the strip follows any later change to the
        // "backgroundColor" resource.
        selectionFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");
        grid.Children.Add(selectionFrame);

        // Two Auto rows stack the icon in row 0 (the default row) above the status text in row 1.
        var statusGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            },
            RowSpacing = 5,
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(0, 5, 0, 0),
            Margin = new Thickness(3, 0, 0, 0)
        };
        SetAutomationBinding(statusGrid, "FileCardTemplateStatusStack{0}");
        Grid.SetColumn(statusGrid, 1);
        statusGrid.Children.Add(CreateStatusIconLabel());
        var fileStatusLabel = CreateFileStatusLabel();
        Grid.SetRow(fileStatusLabel, 1);
        statusGrid.Children.Add(fileStatusLabel);
        grid.Children.Add(statusGrid);

        var addressStack = new StackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            Spacing = 0,
            Margin = new Thickness(16, 0, 8, 0),
            Padding = new Thickness(0, 0, 10, 0)
        };
        SetAutomationBinding(addressStack, "FileCardTemplatePropertyAddressStack{0}");
        Grid.SetColumn(addressStack, 2);

        var addressGrid = new Grid
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
        };
        SetAutomationBinding(addressGrid, "FileCardTemplatePropertyAddressInnerStack{0}");
        addressGrid.Children.Add(CreateAddressLabel());
        addressStack.Children.Add(addressGrid);

        // The city span comes back through the out parameter and is stored in City. The iOS card
        // discards its own span.
        addressStack.Children.Add(CreateCityStateLabel(out var citySpan));
        City = citySpan;
        grid.Children.Add(addressStack);

        var sampleLabel = CreateSampleLabel();
        // This padding replaces the label's default on Android only, shifting the watermark within
        // column 2.
        sampleLabel.Padding = new Thickness(20, 0, 30, 10);
        grid.Children.Add(sampleLabel);

        frame.Content = grid;
        return frame;
    }

    /// <summary>
    /// iOS card: a ShadowFrame carries the tap gesture and the shadow. It wraps a CompanyAreaFrame
    /// with a 12-unit radius and 16-unit vertical padding. The inner grid's single row is
    /// Auto-height rather than fixed.
    /// </summary>
    private View BuildIosCard()
    {
        var shadowFrame = new ShadowFrame
        {
            Margin = new Thickness(0, 0, 0, 0),
            HasShadow = true,
            Padding = new Thickness(0)
        };
        // Both frames are given an explicit IsSelected of false. Selection shows only through the
        // strip's binding.
        shadowFrame.SetValue(ShadowFrame.IsSelectedProperty, false);
        shadowFrame.GestureRecognizers.Add(CreateTapGesture());

        var areaFrame = new CompanyAreaFrame
        {
            Padding = new Thickness(0, 16, 0, 16),
            HasShadow = false
        };
        SetAutomationBinding(areaFrame, "FileCardTemplateFrame{0}");
        areaFrame.SetValue(CompanyAreaFrame.CornerRadiusProperty, new CornerRadius(12));
        areaFrame.SetValue(CompanyAreaFrame.IsSelectedProperty, false);

        var grid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(20) },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        SetAutomationBinding(grid, "FileCardTemplateGrid{0}");

        // The -16 top and bottom margins cancel the area frame's 16-unit vertical padding, so the
        // strip spans the card's full height.
        var selectionFrame = new Frame
        {
            Margin = new Thickness(0, -16, 0, -16),
            CornerRadius = 0,
            HasShadow = false,
            BorderColor = Colors.Transparent
        };
        SetAutomationBinding(selectionFrame, "ContactsCellTemplateInnerFrame{0}");
        selectionFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
        Grid.SetColumn(selectionFrame, 0);
        selectionFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");
        grid.Children.Add(selectionFrame);

        // A plain StackLayout stacks the icon above the status text, where the Android card uses a
        // two-row grid.
        var statusStack = new StackLayout
        {
            Spacing = 0,
            Padding = new Thickness(0, 5, 0, 0),
            Margin = new Thickness(3, 0, 0, 0)
        };
        SetAutomationBinding(statusStack, "FileCardTemplateStatusStack{0}");
        Grid.SetColumn(statusStack, 1);
        statusStack.Children.Add(CreateStatusIconLabel());
        statusStack.Children.Add(CreateFileStatusLabel());
        grid.Children.Add(statusStack);

        var addressStack = new StackLayout
        {
            Spacing = 0,
            Margin = new Thickness(16, 0, 8, 0)
        };
        SetAutomationBinding(addressStack, "FileCardTemplatePropertyAddressStack{0}");
        Grid.SetColumn(addressStack, 2);

        var addressGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            }
        };
        SetAutomationBinding(addressGrid, "FileCardTemplatePropertyAddressInnerStack{0}");
        var addressLabel = CreateAddressLabel();
        // A -4 right margin lets the address text run slightly into the neighbouring space before
        // it truncates.
        addressLabel.Margin = new Thickness(0, 0, -4, 0);
        addressGrid.Children.Add(addressLabel);
        addressStack.Children.Add(addressGrid);

        addressStack.Children.Add(CreateCityStateLabel(out _));
        grid.Children.Add(addressStack);

        grid.Children.Add(CreateSampleLabel());

        areaFrame.Content = grid;
        shadowFrame.Content = areaFrame;
        return shadowFrame;
    }

    /// <summary>
    /// The command comes from the ParentBindingContext of the template view, not from the card's
    /// own item. The parameter "." passes the item itself, so the command receives the tapped
    /// card's data.
    /// </summary>
    private TapGestureRecognizer CreateTapGesture()
    {
        var tapGesture = new TapGestureRecognizer();
        tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ParentBindingContext .FileCardTappedCommand", source: TeamsFileCardTemplateView));
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        return tapGesture;
    }

    /// <summary>
    /// Status icon: OrdStatus is converted by StringtoIconConverter and drawn in the
    /// FontAwesomeSolid font family.
    /// </summary>
    private static Label CreateStatusIconLabel()
    {
        var label = new Label
        {
            FontFamily = (string)GetResource("FontAwesomeSolid"),
            FontSize = 24,
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        SetAutomationBinding(label, "FileCardTemplateStatusLabel{0}");
        label.SetBinding(Label.TextProperty, new Binding("OrdStatus", converter: (IValueConverter)GetResource("StringtoIconConverter")));
        // The color is set dynamically here, whereas CreateFileStatusLabel reads "FileColor" once
        // when the label is created. Only this label follows later changes to that resource.
        label.SetDynamicResource(Label.TextColorProperty, "FileColor");
        return label;
    }

    /// <summary>
    /// The same OrdStatus value goes through a different converter, FileStatusConverter, to produce
    /// the status text under the icon.
    /// </summary>
    private static Label CreateFileStatusLabel()
    {
        var label = new Label
        {
            Style = (Style)GetResource("ListSubHeader1LabelStyle"),
            TextColor = (Color)GetResource("FileColor"),
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        SetAutomationBinding(label, "FileCardTemplateFileStatusLabel{0}");
        label.SetBinding(Label.TextProperty, new Binding("OrdStatus", converter: (IValueConverter)GetResource("FileStatusConverter")));
        return label;
    }

    /// <summary>
    /// Shows PropertyAddress1 through EmptyTextConverter. The label is on one line, truncated at
    /// the tail, and placed in column 0 of its address grid.
    /// </summary>
    private static Label CreateAddressLabel()
    {
        var label = new Label
        {
            Padding = new Thickness(0, 8, 5, 0),
            Style = (Style)GetResource("ListHeaderLabelStyle"),
            FontSize = 16,
            FontFamily = (string)GetResource("NunitoExtraBold"),
            TextColor = (Color)GetResource("TextDefaultColor"),
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation
        };
        SetAutomationBinding(label, "FileCardTemplatePropertyAddressLabel{0}");
        Grid.SetColumn(label, 0);
        label.SetBinding(Label.TextProperty, new Binding("PropertyAddress.PropertyAddress1", converter: (IValueConverter)GetResource("EmptyTextConverter")));
        return label;
    }

    /// <summary>
    /// City and state are two spans in one label, so they share a line and truncate together.
    /// </summary>
    private static Label CreateCityStateLabel(out Span citySpan)
    {
        var label = new Label
        {
            Style = (Style)GetResource("ListHeaderLabelStyle"),
            FontSize = 14,
            FontFamily = (string)GetResource("NunitoRegular"),
            TextColor = (Color)GetResource("TextDefaultColor"),
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation
        };
        SetAutomationBinding(label, "FileCardTemplateCityStateLabel{0}");

        citySpan = new Span();
        citySpan.SetBinding(Span.TextProperty, new Binding("PropertyAddress.PropertyCity"));

        var stateSpan = new Span();
        // The state binding gets the city span as its converter parameter, so
        // PropertyAddressConverter receives both the state value and that span.
        stateSpan.SetBinding(Span.TextProperty, new Binding("PropertyAddress.PropertyState", converter: (IValueConverter)GetResource("PropertyAddressConverter"), converterParameter: citySpan));

        var formattedText = new FormattedString();
        formattedText.Spans.Add(citySpan);
        formattedText.Spans.Add(stateSpan);
        label.FormattedText = formattedText;
        return label;
    }

    /// <summary>
    /// A diagonal "SAMPLE" watermark: 315 degrees is 45 degrees counterclockwise. It is shown only
    /// when the item's SampleFileCard is true.
    /// </summary>
    private static Label CreateSampleLabel()
    {
        var label = new Label
        {
            AutomationId = "FileCardTemplateSampleLabel",
            Text = "SAMPLE",
            Rotation = 315,
            Style = (Style)GetResource("ListHeaderLabelStyle"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            TextColor = Color.FromArgb("#FF8686")
        };
        label.SetBinding(VisualElement.IsVisibleProperty, new Binding("SampleFileCard"));
        Grid.SetColumn(label, 2);
        return label;
    }

    /// <summary>
    /// Builds each element's AutomationId from the bound item's AutomationId. For example, an item
    /// AutomationId of "3" with format "FileCardTemplateGrid{0}" gives "FileCardTemplateGrid3".
    /// </summary>
    private static void SetAutomationBinding(BindableObject element, string format)
    {
        element.SetBinding(Element.AutomationIdProperty, new Binding("AutomationId", stringFormat: format));
    }

    /// <summary>
    /// Reads from Application.Current.Resources, so an Application must exist before the card is
    /// built. A missing key returns null, which the callers' casts pass through as a null property
    /// value. A value of type OnPlatform&lt;string&gt; is converted to the string for the running
    /// platform.
    /// </summary>
    private static object GetResource(string key)
    {
        return Application.Current.Resources.TryGetValue(key, out var value) ? (value is OnPlatform<string> onPlatform ? (string)onPlatform : value) : null;
    }
}
