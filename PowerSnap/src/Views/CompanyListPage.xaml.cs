/*
 * Builds the company selection page in code: a title, a "View by" header with Company and State
 * tabs, two bindable group lists and a NEXT button. The page's BindingContext is the
 * "CompanyListPage" property of the "Locator" resource, and most visuals bind by path to that view
 * model. Shared helpers build the tab frames, tap recognizers and group labels. Resources are
 * looked up on the page first, then on the application.
 */
namespace PowerSnap.Views;

using PowerSnap.Infrastructure;
using Plugin.StoreReview;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls.Internals;

public partial class CompanyListPage : BaseContentPage
{
    /// <summary>
    /// Holds the page itself. It must be assigned before CreateTap or the NextButton binding run,
    /// since both use it as their binding source.
    /// </summary>
    private CompanyListPage CompanyListViewRef;
    private ScrollView scrollVw;
    private Frame CompanyButton;
    private Frame StateButton;
    private Button NextButton;

    public CompanyListPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The name scope is set up first so that RegisterName has a scope to add names to.
    /// </summary>
    private void InitializeComponent()
    {
        INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);

        void RegisterName(string name, Element element)
        {
            nameScope.RegisterName(name, element);
            element.StyleId ??= name;
        }

        CompanyListViewRef = this;
        RegisterName("CompanyListViewRef", this);

        Shell.SetNavBarIsVisible(this, false);
        Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
        Title = "CompanyListPage";
        SetBinding(BindingContextProperty, new Binding("CompanyListPage", source: FindResource("Locator")));

        var statusBarBehavior = new StatusBarBehavior
        {
            StatusBarStyle = StatusBarStyle.LightContent
        };
        statusBarBehavior.SetBinding(StatusBarBehavior.StatusBarColorProperty, "StatusBarColor");
        Behaviors.Add(statusBarBehavior);

        var titleLabel = new Label
        {
            AutomationId = "CompanyListPageTitleLabel",
            TextColor = Color.FromArgb("#252D3C"),
            FontFamily = "NunitoSans",
            FontAttributes = FontAttributes.Bold,
            FontSize = 24,
            HorizontalTextAlignment = TextAlignment.Start,
            Padding = new Thickness(22, 4, 0, 0)
        };
        titleLabel.SetBinding(Label.TextProperty, "CompanyListpageTitle");

        var listHeaderLabel = new Label
        {
            AutomationId = "CompanyListPageListHeaderLabel",
            Text = "Select a company from the list below.",
            TextColor = Color.FromArgb("#454F63"),
            FontFamily = (string)FindResource("NunitoRegular"),
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start,
            FontAttributes = FontAttributes.None,
            Padding = new Thickness(22, 8, 0, 20)
        };

        var viewByStack = new StackLayout
        {
            AutomationId = "CompanyListPageViewByStack",
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            Spacing = 0,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Children =
            {
                new Label
                {
                    AutomationId = "CompanyListPageViewByLabel",
                    Margin = new Thickness(0, 0, 0, 0),
                    Text = "View by",
                    TextColor = Color.FromArgb("#252D3C"),
                    FontFamily = (string)FindResource("NunitoRegular"),
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontAttributes = FontAttributes.None
                }
            }
        };
        Grid.SetColumn(viewByStack, 0);

        // Android: tap gestures sit on the frames themselves.
        var androidTabs = CreateTabsGrid("CompanyListPageCompanyStack");

        CompanyButton = CreateTabFrame("CompanyListPageCompanyFrame", "IsCompanyTabSelected",
            "CompanyListPageCompanyInnerStack", "CompanyListPageCompanyTickIcon", "CompanyCheckMarkColor",
            "CompanyListPageCompanyLabel", "Company");
        RegisterName("CompanyButton", CompanyButton);
        Grid.SetColumn(CompanyButton, 0);
        CompanyButton.GestureRecognizers.Add(CreateTap("BindingContext.ViewCompanySelectCommand"));
        androidTabs.Children.Add(CompanyButton);

        StateButton = CreateTabFrame("CompanyListPageStateFrame", "IsStateTabSelected",
            "CompanyListPageStateInnerStack", "CompanyListPageStateTickIcon", "StateCheckMarkColor",
            "CompanyListPageStateLabel", "State");
        RegisterName("StateButton", StateButton);
        Grid.SetColumn(StateButton, 1);
        StateButton.GestureRecognizers.Add(CreateTap("BindingContext.ViewStateSelectCommand"));
        androidTabs.Children.Add(StateButton);

        // iOS: tap gestures sit on grids wrapping the frames.
        var iosTabs = CreateTabsGrid("CompanyListPageCompanyStackiOS");

        var companyButtoniOS = CreateTabFrame("CompanyListPageCompanyFrameiOS", "IsCompanyTabSelected",
            "CompanyListPageCompanyInnerStackiOS", "CompanyListPageCompanyTickIcon", "CompanyCheckMarkColor",
            "CompanyListPageCompanyLabel", "Company");
        RegisterName("CompanyButtoniOS", companyButtoniOS);
        var companyTapGrid = new Grid { Children = { companyButtoniOS } };
        Grid.SetColumn(companyTapGrid, 0);
        companyTapGrid.GestureRecognizers.Add(CreateTap("BindingContext.ViewCompanySelectCommand"));
        iosTabs.Children.Add(companyTapGrid);

        var stateButtoniOS = CreateTabFrame("CompanyListPageStateFrame", "IsStateTabSelected",
            "CompanyListPageStateInnerStackiOS", "CompanyListPageStateTickIcon", "StateCheckMarkColor",
            "CompanyListPageStateLabel", "State");
        RegisterName("StateButtoniOS", stateButtoniOS);
        var stateTapGrid = new Grid { Children = { stateButtoniOS } };
        Grid.SetColumn(stateTapGrid, 1);
        stateTapGrid.GestureRecognizers.Add(CreateTap("BindingContext.ViewStateSelectCommand"));
        iosTabs.Children.Add(stateTapGrid);

        var platformTabs = new OnPlatform<View>
        {
            Platforms =
            {
                new On { Platform = new[] { "Android" }, Value = androidTabs },
                new On { Platform = new[] { "iOS" }, Value = iosTabs }
            }
        };

        var headerGrid = new Grid
        {
            AutomationId = "CompanyListPageListGrid",
            HeightRequest = 40,
            Padding = new Thickness(20, 0, 0, 0),
            ColumnSpacing = 10,
            Margin = new Thickness(0),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        Grid.SetRow(headerGrid, 0);
        headerGrid.Children.Add(viewByStack);
        headerGrid.Children.Add((View)platformTabs);

        var otherCompaniesLabel = CreateGroupHeaderLabel("Other Companies");
        otherCompaniesLabel.SetBinding(IsVisibleProperty, "ShowSeparateGroup");

        var groupsStack = new StackLayout
        {
            AutomationId = "CompanyListPageBindableStack",
            Padding = new Thickness(22, 0, 22, 0)
        };
        groupsStack.SetBinding(BindableLayout.ItemsSourceProperty, "Groups");
        BindableLayout.SetItemTemplate(groupsStack, new DataTemplate(new GroupsTemplate { root = this }.LoadDataTemplate));

        var otherCompaniesStack = new StackLayout
        {
            Padding = new Thickness(0, 32, 22, 0),
            Spacing = 0,
            Children = { otherCompaniesLabel, groupsStack }
        };
        Grid.SetRow(otherCompaniesStack, 2);

        var nearByGroupsStack = new StackLayout
        {
            AutomationId = "CompanyListPageBindableStack",
            Padding = new Thickness(22, 0, 22, 0)
        };
        nearByGroupsStack.SetBinding(BindableLayout.ItemsSourceProperty, "NearByGroups");
        BindableLayout.SetItemTemplate(nearByGroupsStack, new DataTemplate(new NearByGroupsTemplate { root = this }.LoadDataTemplate));

        var nearMeStack = new StackLayout
        {
            Padding = new Thickness(0, 32, 22, 0),
            Spacing = 0,
            Children = { CreateGroupHeaderLabel("Companies Near Me"), nearByGroupsStack }
        };
        Grid.SetRow(nearMeStack, 1);
        nearMeStack.SetBinding(IsVisibleProperty, "ShowSeparateGroup");

        var listGrid = new Grid
        {
            BackgroundColor = Color.FromArgb("#FAFAFA"),
            AutomationId = "CompanyListPageListGrid",
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            },
            Children = { headerGrid, otherCompaniesStack, nearMeStack }
        };

        scrollVw = new ScrollView
        {
            AutomationId = "CompanyListPageMainScroll",
            VerticalOptions = LayoutOptions.FillAndExpand,
            VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            Content = new StackLayout
            {
                AutomationId = "CompanyListPageMainStack",
                Children = { titleLabel, listHeaderLabel, listGrid }
            }
        };
        RegisterName("scrollVw", scrollVw);
        scrollVw.PropertyChanged += ScrollVw_PropertyChanged;

        NextButton = new Button
        {
            AutomationId = "CompanyListPageNextButon",
            Text = "NEXT",
            Visual = VisualMarker.Default,
            Margin = new Thickness(0, 5, 0, 0),
            BackgroundColor = Color.FromArgb("#5FAF24"),
            TextColor = Colors.White,
            FontFamily = (string)FindResource("NunitoBold"),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            CornerRadius = 5
        };
        RegisterName("NextButton", NextButton);
        NextButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.CompanySelectCommand", source: CompanyListViewRef));

        var nextButtonStack = new StackLayout
        {
            AutomationId = "CompanyListPageNextButtonStack",
            HeightRequest = 64,
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.White,
            Children = { NextButton }
        };
        nextButtonStack.SetBinding(IsVisibleProperty, "IsNextVisible");

        Content = new StackLayout
        {
            Children = { scrollVw, nextButtonStack }
        };
    }

    /// <summary>
    /// Makes a two-column tab grid and places it in column 1 of the header grid, beside the "View
    /// by" label in column 0.
    /// </summary>
    private Grid CreateTabsGrid(string automationId)
    {
        var grid = new Grid
        {
            AutomationId = automationId,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 0, 35, 0),
            ColumnSpacing = 0,
            Padding = new Thickness(0),
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = TabColumnWidth() },
                new ColumnDefinition { Width = TabColumnWidth() }
            }
        };
        Grid.SetColumn(grid, 1);
        return grid;
    }

    /// <summary>
    /// On tablets each tab is 150 units wide; otherwise both columns are Star and split the width
    /// equally.
    /// </summary>
    private static GridLength TabColumnWidth() =>
        DeviceInfo.Idiom == DeviceIdiom.Tablet ? new GridLength(150) : GridLength.Star;

    private Frame CreateTabFrame(string automationId, string selectedPath, string innerStackId,
        string tickIconId, string checkMarkColorPath, string labelId, string text)
    {
        var tickIcon = new Label
        {
            AutomationId = tickIconId,
            Text = "\uF00C",
            FontFamily = (string)FindResource("CheckMarkSolid")
        };
        tickIcon.SetBinding(Label.TextColorProperty, new Binding(checkMarkColorPath, BindingMode.OneWay));

        var label = new Label
        {
            AutomationId = labelId,
            Margin = new Thickness(5, 0, 0, 0),
            Text = text,
            FontFamily = (string)FindResource("NunitoBold"),
            FontSize = 10
        };

        var frame = new Frame
        {
            AutomationId = automationId,
            HeightRequest = 30,
            BorderColor = Color.FromArgb("#CACACA"),
            Padding = new Thickness(0),
            CornerRadius = 5,
            Content = new StackLayout
            {
                AutomationId = innerStackId,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Children = { tickIcon, label }
            }
        };
        // The selected tab is shown by its shadow: when IsCompanyTabSelected is true, the Company
        // frame has a shadow.
        frame.SetBinding(Microsoft.Maui.Controls.Frame.HasShadowProperty, selectedPath);
        return frame;
    }

    private TapGestureRecognizer CreateTap(string commandPath)
    {
        var tap = new TapGestureRecognizer();
        // Paths like "BindingContext.ViewCompanySelectCommand" with the page as source resolve the
        // command on the page's view model.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: CompanyListViewRef));
        return tap;
    }

    private Label CreateGroupHeaderLabel(string text)
    {
        return new Label
        {
            Text = text,
            TextColor = Color.FromArgb("#454F63"),
            FontFamily = (string)FindResource("NunitoRegular"),
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start,
            FontAttributes = FontAttributes.None,
            Padding = new Thickness(10, 0, 0, 0)
        };
    }

    /// <summary>
    /// Returns null when neither dictionary has the key, so the (string) casts give a null
    /// FontFamily instead of throwing.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            // Font resources are OnPlatform values; a platform build resolves them, this one picks the value here.
            return value is OnPlatform<string> onPlatform ? (string)onPlatform : value;
        }

        return null;
    }
}
