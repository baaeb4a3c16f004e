using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using PowerSnap.Templates;

namespace PowerSnap.Views
{
    public partial class InputPage : PowerSnap.Infrastructure.BaseContentPage
    {
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("CalcInputPage")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("scrollVw")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("ViewStack")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("Separator")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("ViewOptionalStack")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("BtnCalculate")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("LastStack")]
        private void InitializeComponent()
        {
            var mainStack = new StackLayout();
            var header = new Grid();
            var backStack = new StackLayout();
            var backIconLabel = new Label();
            var backLabel = new Label();
            var titleLabel = new Label();
            var contentScroll = new ScrollView();
            var contentStack = new StackLayout();
            var contentGrid = new Grid();
            var viewStack = new StackLayout();
            var separator = new BoxView();
            var optionalGrid = new Grid();
            var optionalInfoGrid = new Grid();
            var optionalInfoLabel = new Label();
            var addButtonGrid = new Grid();
            var addOptionalButton = new Button();
            var additionalGrid = new Grid();
            var optionalStack = new StackLayout();
            var calculateButton = new Button();
            var lastStack = new StackLayout();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            Register("CalcInputPage", this);
            Register("scrollVw", contentScroll);
            Register("ViewStack", viewStack);
            Register("Separator", separator);
            Register("ViewOptionalStack", optionalStack);
            Register("BtnCalculate", calculateButton);
            Register("LastStack", lastStack);

            CalcInputPage = this;
            scrollVw = contentScroll;
            ViewStack = viewStack;
            Separator = separator;
            ViewOptionalStack = optionalStack;
            BtnCalculate = calculateButton;
            LastStack = lastStack;

            var resources = new ResourceDictionary();
            Resources = resources;

            var entryCell = new DataTemplate();
            entryCell.LoadTemplate = new EntryCellLoader { root = this }.LoadDataTemplate;
            resources.Add("EntryCell", entryCell);

            var additionalEntryCell = new DataTemplate();
            additionalEntryCell.LoadTemplate = new AdditionalEntryCellLoader { root = this }.LoadDataTemplate;
            resources.Add("AdditionalEntryCell", additionalEntryCell);

            var switchCell = new DataTemplate();
            switchCell.LoadTemplate = new SwitchCellLoader { root = this }.LoadDataTemplate;
            resources.Add("SwitchCell", switchCell);

            var additionalSwitchCell = new DataTemplate();
            additionalSwitchCell.LoadTemplate = new AdditionalSwitchCellLoader { root = this }.LoadDataTemplate;
            resources.Add("AdditionalSwitchCell", additionalSwitchCell);

            var pickerCell = new DataTemplate();
            pickerCell.LoadTemplate = new PickerCellLoader { root = this }.LoadDataTemplate;
            resources.Add("PickerCell", pickerCell);

            var additionalPickerCell = new DataTemplate();
            additionalPickerCell.LoadTemplate = new AdditionalPickerCellLoader { root = this }.LoadDataTemplate;
            resources.Add("AdditionalPickerCell", additionalPickerCell);

            var dateCell = new DataTemplate();
            dateCell.LoadTemplate = new DateCellLoader { root = this }.LoadDataTemplate;
            resources.Add("DateCell", dateCell);

            var autoPopulateTemplate = new DataTemplate();
            autoPopulateTemplate.LoadTemplate = new AutoPopulateTemplateLoader { root = this }.LoadDataTemplate;
            resources.Add("AutoPopulateTemplate", autoPopulateTemplate);

            var controlCellSelector = new ControlCellDataTemplateSelector
            {
                EntryTemplate = entryCell,
                SwitchTemplate = switchCell,
                PickerTemplate = pickerCell,
                DateTemplate = dateCell,
                AutoPopulateTemplate = autoPopulateTemplate,
            };
            resources.Add("ControlCellDataTemplateSelector", controlCellSelector);

            var additionalControlCellSelector = new AdditionalControlCellDataTemplateSelector
            {
                EntryTemplate = additionalEntryCell,
                SwitchTemplate = additionalSwitchCell,
                PickerTemplate = additionalPickerCell,
                DateTemplate = dateCell,
                AutoPopulateTemplate = autoPopulateTemplate,
            };
            resources.Add("AdditionalControlCellDataTemplateSelector", additionalControlCellSelector);

            Shell.SetNavBarIsVisible(this, false);
            SetBinding(BindingContextProperty, new Binding("InputPage", source: Application.Current.Resources["Locator"]));
            Title = "InputPage";

            mainStack.AutomationId = "InputPageMainStack";
            mainStack.BackgroundColor = FindAppResource<Color>("WhiteBackgroundColor");
            mainStack.VerticalOptions = LayoutOptions.FillAndExpand;
            mainStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            mainStack.Margin = new Thickness(0, 0, 0, 0);
            mainStack.Padding = new Thickness(0);

            header.AutomationId = "InputPageHeaderGrid";
            header.HorizontalOptions = LayoutOptions.FillAndExpand;
            header.VerticalOptions = LayoutOptions.Start;
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(55) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(55) });
            header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
            header.Padding = OnMobile(new Thickness(16, 0, 0, 0));

            backStack.AutomationId = "InputPageBackStack";
            Grid.SetColumn(backStack, 0);
            backStack.Orientation = StackOrientation.Horizontal;
            backStack.VerticalOptions = LayoutOptions.CenterAndExpand;
            backStack.HorizontalOptions = LayoutOptions.Start;
            backStack.Spacing = 0;
            backStack.Margin = new Thickness(0, 0, 0, 0);
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoBackCommandNavigation", source: this));
            backStack.GestureRecognizers.Add(backTap);

            backIconLabel.AutomationId = "InputPageBackIconLabel";
            backIconLabel.Text = "\uF104";
            backIconLabel.FontFamily = FindAppResource<string>("FontAwesomeSolid");
            backIconLabel.FontSize = 25;
            backIconLabel.TextColor = FindAppResource<Color>("WhiteColor");
            backIconLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            backIconLabel.VerticalTextAlignment = TextAlignment.Center;
            backIconLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            backStack.Children.Add(backIconLabel);

            backLabel.AutomationId = "InputPageBackLabel";
            backLabel.VerticalOptions = LayoutOptions.Center;
            backLabel.Text = "Back";
            backLabel.FontSize = 16;
            backLabel.TextColor = FindAppResource<Color>("WhiteColor");
            backLabel.HorizontalOptions = LayoutOptions.Start;
            backLabel.FontFamily = FindAppResource<string>("NunitoSemiBold");
            backLabel.Margin = OnMobile(new Thickness(3, 0, 3, 0));
            backStack.Children.Add(backLabel);
            header.Children.Add(backStack);

            titleLabel.AutomationId = "InputPageTitleLabel";
            titleLabel.Margin = new Thickness(0, 0, 0, 0);
            titleLabel.FontSize = 18;
            Grid.SetColumn(titleLabel, 1);
            titleLabel.FontFamily = FindAppResource<string>("NunitoExtraBold");
            titleLabel.LineBreakMode = LineBreakMode.WordWrap;
            titleLabel.SetBinding(Label.TextProperty, new Binding("SelectedCalculator.CalculatorName"));
            titleLabel.TextColor = FindAppResource<Color>("WhiteColor");
            titleLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            titleLabel.VerticalTextAlignment = TextAlignment.Center;
            titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            titleLabel.HorizontalOptions = LayoutOptions.Center;
            header.Children.Add(titleLabel);
            mainStack.Children.Add(header);

            contentScroll.AutomationId = "InputPageContentScroll";
            contentScroll.VerticalOptions = LayoutOptions.FillAndExpand;
            contentScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            contentScroll.Margin = new Thickness(16, 10, 16, 15);
            contentScroll.PropertyChanged += ScrollVw_PropertyChanged;

            contentStack.VerticalOptions = LayoutOptions.FillAndExpand;

            contentGrid.AutomationId = "InputPageContentStack";
            contentGrid.RowSpacing = 20;
            contentGrid.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto));

            Grid.SetRow(viewStack, 0);
            viewStack.AutomationId = "InputPageControlSelectorStack";
            viewStack.Spacing = 10;
            viewStack.VerticalOptions = LayoutOptions.StartAndExpand;
            BindableLayout.SetItemTemplateSelector(viewStack, controlCellSelector);
            viewStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("InputControls", BindingMode.TwoWay));
            viewStack.Padding = new Thickness(0);
            contentGrid.Children.Add(viewStack);

            Grid.SetRow(separator, 1);
            separator.AutomationId = "InputPageSeparatorBoxView";
            separator.Color = Colors.Gray;
            separator.HeightRequest = 1;
            separator.HorizontalOptions = LayoutOptions.FillAndExpand;
            separator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOptionalInfoVisible"));
            contentGrid.Children.Add(separator);

            optionalGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(optionalGrid, 2);
            optionalGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            optionalInfoGrid.AutomationId = "InputPageOptionalInfoStack";
            optionalInfoGrid.BackgroundColor = Colors.Transparent;
            optionalInfoGrid.Padding = new Thickness(0, 0, 0, 0);
            optionalInfoGrid.VerticalOptions = LayoutOptions.EndAndExpand;
            optionalInfoGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOptionalInfoVisible"));

            optionalInfoLabel.AutomationId = "InputPageOptionalInfoLabel";
            optionalInfoLabel.HorizontalTextAlignment = TextAlignment.Start;
            Grid.SetColumn(optionalInfoLabel, 0);
            optionalInfoLabel.FontFamily = FindAppResource<string>("NunitoExtraBold");
            optionalInfoLabel.FontSize = 16;
            optionalInfoLabel.Text = "OPTIONAL INFORMATION";
            optionalInfoLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            optionalInfoLabel.VerticalOptions = LayoutOptions.EndAndExpand;
            optionalInfoGrid.Children.Add(optionalInfoLabel);

            addButtonGrid.HorizontalOptions = LayoutOptions.End;

            addOptionalButton.AutomationId = "InputPageAddOptionalInfoButton";
            Grid.SetColumn(addOptionalButton, 0);
            addOptionalButton.Padding = new Thickness(0, 5, 0, 0);
            addOptionalButton.BackgroundColor = Colors.Transparent;
            addOptionalButton.Text = "+ ADD";
            addOptionalButton.FontSize = 14;
            addOptionalButton.TextColor = FindAppResource<Color>("backgroundColor");
            addOptionalButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.AddOptionalCommand", source: this));
            addOptionalButton.FontFamily = FindAppResource<string>("NunitoBold");
            addOptionalButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            addOptionalButton.VerticalOptions = LayoutOptions.EndAndExpand;
            addButtonGrid.Children.Add(addOptionalButton);
            optionalInfoGrid.Children.Add(addButtonGrid);
            optionalGrid.Children.Add(optionalInfoGrid);
            contentGrid.Children.Add(optionalGrid);

            Grid.SetRow(additionalGrid, 3);
            additionalGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            additionalGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            additionalGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            optionalStack.AutomationId = "InputPageAdditionalControlBindableStack";
            optionalStack.Orientation = StackOrientation.Vertical;
            Grid.SetRow(optionalStack, 0);
            optionalStack.SizeChanged += ViewOptionalStack_SizeChanged;
            BindableLayout.SetItemTemplateSelector(optionalStack, additionalControlCellSelector);
            optionalStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("AdditionalDisplayControls", BindingMode.TwoWay));
            optionalStack.Padding = new Thickness(0);
            optionalStack.Spacing = 10;
            additionalGrid.Children.Add(optionalStack);
            contentGrid.Children.Add(additionalGrid);

            Grid.SetRow(calculateButton, 4);
            calculateButton.AutomationId = "InputPageCalculateButton";
            calculateButton.FontFamily = FindAppResource<string>("NunitoBold");
            calculateButton.SetBinding(VisualElement.BackgroundProperty, new Binding("BindingContext.CalculateButtonBgColor", source: this));
            calculateButton.CornerRadius = 10;
            calculateButton.HeightRequest = 40;
            calculateButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            calculateButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("BindingContext.IsCalculateEnable", source: this));
            calculateButton.VerticalOptions = LayoutOptions.EndAndExpand;
            calculateButton.Text = "CALCULATE";
            calculateButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.DoCalculateCommand", source: this));
            calculateButton.SetDynamicResource(VisualElement.StyleProperty, "ButtonStyle");
            calculateButton.Margin = new Thickness(10, 10, 10, 0);
            contentGrid.Children.Add(calculateButton);

            Grid.SetRow(lastStack, 5);
            contentGrid.Children.Add(lastStack);

            contentStack.Children.Add(contentGrid);
            contentScroll.Content = contentStack;
            mainStack.Children.Add(contentScroll);
            Content = mainStack;
        }

        private static T FindAppResource<T>(string key)
        {
            var value = Application.Current.Resources[key];
            return value is OnPlatform<T> onPlatform ? (T)onPlatform : (T)value;
        }

        private static Thickness OnMobile(Thickness value)
        {
            var onPlatform = new OnPlatform<Thickness>();
            onPlatform.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = value });
            onPlatform.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = value });
            return onPlatform;
        }
    }
}
