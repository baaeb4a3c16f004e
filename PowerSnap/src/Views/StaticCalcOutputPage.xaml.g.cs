using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using PowerSnap.Controls;
using PowerSnap.Template;

namespace PowerSnap.Views {
    
    
    public partial class StaticCalcOutputPage : global::PowerSnap.Infrastructure.BaseContentPage {
        
        private global::PowerSnap.Infrastructure.BaseContentPage StaticCalculatorOutputViewRef;
        
        private global::Microsoft.Maui.Controls.ScrollView ScrollVw;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("StaticCalculatorOutputViewRef")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("ScrollVw")]
        private void InitializeComponent() {
            Title = "Calculator Output";
            SetBinding(BindingContextProperty, new Binding("StaticCalcOutputPage", source: FindStaticResource("Locator")));
            Shell.SetNavBarIsVisible(this, false);
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            var criteriaTextColor = new Color(0.14509805f, 0.1764706f, 0.23529412f, 1f);

            // Header
            var header = new CustomHeaderTemplate();
            header.SetBinding(BindingContextProperty, new Binding("StaticCalcOutputPage", source: FindStaticResource("Locator")));
            header.SetValue(CustomHeaderTemplate.ParentContentViewProperty, "StaticCalculatorOutputViewRef");
            header.SetBinding(CustomHeaderTemplate.HeaderTitleProperty, "CalculatorName");

            var headerStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageHeaderStack",
                Children = { header },
            };
            Grid.SetRow(headerStack, 0);

            var headerGrid = new Grid {
                AutomationId = "StaticCalcOutputPageHeaderGrid",
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                Children = { headerStack },
            };

            // Android: quote criteria card
            var androidCriteriaLabel = new Label {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaLabel",
                Text = "Quote Criteria",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                TextColor = criteriaTextColor,
            };

            var androidEditTap = new TapGestureRecognizer();
            androidEditTap.SetBinding(TapGestureRecognizer.CommandProperty, "EditCriteriaCommand");
            var androidEditLabel = new Label {
                AutomationId = "StaticCalcOutputPageQuoteEditLabel",
                Padding = new Thickness(20, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Colors.Transparent,
                Text = "Edit",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                GestureRecognizers = { androidEditTap },
            };
            androidEditLabel.SetDynamicResource(Label.TextColorProperty, "backgroundColor");

            var androidExpandTap = new TapGestureRecognizer();
            androidExpandTap.SetBinding(TapGestureRecognizer.CommandProperty, "QuoteCriteriaSectionExpandCommand");
            var androidExpandImage = new Image {
                AutomationId = "StaticCalcOutputPageCriteriaExpandImage",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 15,
                WidthRequest = 15,
                GestureRecognizers = { androidExpandTap },
            };
            androidExpandImage.SetBinding(Image.SourceProperty, new Binding("IsQuoteCriteriaExpanded", converter: (IValueConverter)FindStaticResource("BoolToExpandIndicatorConverter")));

            var androidCriteriaHeaderStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaStack",
                HeightRequest = 54,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 0, 16, 0),
                Children = { androidCriteriaLabel, androidEditLabel, androidExpandImage },
            };
            Grid.SetRow(androidCriteriaHeaderStack, 0);

            var androidInputTemplate = new DataTemplate();
            var androidInputStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageOutputCellBindableStack",
                Spacing = 1,
            };
            androidInputStack.SetBinding(VisualElement.IsVisibleProperty, "IsQuoteCriteriaExpanded");
            androidInputStack.SetBinding(BindableLayout.ItemsSourceProperty, "CalculatorInputData");
            BindableLayout.SetItemTemplate(androidInputStack, androidInputTemplate);

            var androidCriteriaOuterStack = new StackLayout {
                Children = { androidCriteriaHeaderStack, androidInputStack },
            };
            Grid.SetRow(androidCriteriaOuterStack, 0);

            var androidCriteriaGrid = new Grid {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaGrid",
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                Children = { androidCriteriaOuterStack },
            };

            var androidCriteriaFrame = new Frame {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaFrame",
                CornerRadius = 12f,
                HasShadow = true,
                Padding = new Thickness(16, 0, 0, 0),
                Margin = new Thickness(16, 0, 0, 0),
                BackgroundColor = Colors.White,
                Content = androidCriteriaGrid,
            };

            // Android: results
            var androidResultsLabel = new Label {
                AutomationId = "StaticCalcOutputPageResultLabel",
                Padding = new Thickness(20, 20, 0, 10),
                Text = "Results",
                FontFamily = (string)FindStaticResource("NunitoExtraBold"),
            };

            var androidOutputTemplate = new DataTemplate();
            var androidOutputStack = new StackLayout {
                AutomationId = "StaticCalcOutputCalcOutputData",
                Spacing = 10,
            };
            androidOutputStack.SetBinding(BindableLayout.ItemsSourceProperty, "CalculatorOutputData.SectionItems.SubItems");
            BindableLayout.SetItemTemplate(androidOutputStack, androidOutputTemplate);

            var androidOutputOuterStack = new StackLayout {
                Children = { androidOutputStack },
            };
            Grid.SetRow(androidOutputOuterStack, 0);

            var androidOutputGrid = new Grid {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaGrid",
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                Children = { androidOutputOuterStack },
            };

            var androidOutputFrame = new Frame {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaFrame",
                CornerRadius = 12f,
                HasShadow = true,
                Padding = new Thickness(16, 0, 0, 0),
                Margin = new Thickness(16, 0, 0, 0),
                BackgroundColor = Colors.White,
                Content = androidOutputGrid,
            };

            var androidStack = new StackLayout {
                Children = { androidCriteriaFrame, androidResultsLabel, androidOutputFrame },
            };
            var androidOn = new On {
                Platform = new List<string>(1) { "Android" },
                Value = androidStack,
            };

            // iOS: quote criteria card
            var iosCriteriaLabel = new Label {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaLabel",
                Text = "Quote Criteria",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                TextColor = criteriaTextColor,
            };

            var iosEditTap = new TapGestureRecognizer();
            iosEditTap.SetBinding(TapGestureRecognizer.CommandProperty, "EditCriteriaCommand");
            var iosEditLabel = new Label {
                AutomationId = "StaticCalcOutputPageQuoteEditLabel",
                Padding = new Thickness(20, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Colors.Transparent,
                Text = "Edit",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                GestureRecognizers = { iosEditTap },
            };
            iosEditLabel.SetDynamicResource(Label.TextColorProperty, "backgroundColor");

            var iosExpandTap = new TapGestureRecognizer();
            iosExpandTap.SetBinding(TapGestureRecognizer.CommandProperty, "QuoteCriteriaSectionExpandCommand");
            var iosExpandImage = new Image {
                AutomationId = "StaticCalcOutputPageCriteriaExpandImage",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 15,
                WidthRequest = 15,
                GestureRecognizers = { iosExpandTap },
            };
            iosExpandImage.SetBinding(Image.SourceProperty, new Binding("IsQuoteCriteriaExpanded", converter: (IValueConverter)FindStaticResource("BoolToExpandIndicatorConverter")));

            var iosCriteriaHeaderStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaStack",
                HeightRequest = 54,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                Children = { iosCriteriaLabel, iosEditLabel, iosExpandImage },
            };
            Grid.SetRow(iosCriteriaHeaderStack, 0);

            var iosInputTemplate = new DataTemplate();
            var iosInputStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageOutputCellBindableStack",
                Spacing = 1,
            };
            iosInputStack.SetBinding(VisualElement.IsVisibleProperty, "IsQuoteCriteriaExpanded");
            iosInputStack.SetBinding(BindableLayout.ItemsSourceProperty, "CalculatorInputData");
            BindableLayout.SetItemTemplate(iosInputStack, iosInputTemplate);

            var iosCriteriaOuterStack = new StackLayout {
                Children = { iosCriteriaHeaderStack, iosInputStack },
            };
            Grid.SetRow(iosCriteriaOuterStack, 0);

            var iosCriteriaGrid = new Grid {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaGrid",
                BackgroundColor = Colors.White,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                Children = { iosCriteriaOuterStack },
            };

            var iosCriteriaFrame = new CompanyAreaFrame {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaFrame",
                Padding = new Thickness(16, 0, 10, 0),
                HasShadow = false,
                Content = iosCriteriaGrid,
            };
            iosCriteriaFrame.SetValue(CompanyAreaFrame.CornerRadiusProperty, new CornerRadius(12));
            iosCriteriaFrame.SetValue(CompanyAreaFrame.IsSelectedProperty, false);

            var iosCriteriaShadowFrame = new ShadowFrame {
                Padding = new Thickness(0),
                Margin = new Thickness(16, 0, 0, 0),
                HasShadow = true,
                Content = iosCriteriaFrame,
            };
            iosCriteriaShadowFrame.SetValue(ShadowFrame.IsSelectedProperty, false);

            // iOS: results
            var iosResultsLabel = new Label {
                AutomationId = "StaticCalcOutputPageResultLabel",
                Padding = new Thickness(20, 20, 0, 10),
                Text = "Results",
                FontFamily = (string)FindStaticResource("NunitoExtraBold"),
            };

            var iosOutputTemplate = new DataTemplate();
            var iosOutputStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageOutputCellBindableStack",
                Spacing = 1,
            };
            iosOutputStack.SetBinding(BindableLayout.ItemsSourceProperty, "CalculatorOutputData.SectionItems.SubItems");
            BindableLayout.SetItemTemplate(iosOutputStack, iosOutputTemplate);

            var iosOutputOuterStack = new StackLayout {
                Children = { iosOutputStack },
            };
            Grid.SetRow(iosOutputOuterStack, 0);

            var iosOutputGrid = new Grid {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaGrid",
                BackgroundColor = Colors.White,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                Children = { iosOutputOuterStack },
            };

            var iosOutputFrame = new CompanyAreaFrame {
                AutomationId = "StaticCalcOutputPageQuoteCriteriaFrame",
                Padding = new Thickness(16, 0, 10, 0),
                HasShadow = false,
                Content = iosOutputGrid,
            };
            iosOutputFrame.SetValue(CompanyAreaFrame.CornerRadiusProperty, new CornerRadius(12));
            iosOutputFrame.SetValue(CompanyAreaFrame.IsSelectedProperty, false);

            var iosOutputShadowFrame = new ShadowFrame {
                Padding = new Thickness(0),
                Margin = new Thickness(16, 0, 0, 0),
                HasShadow = true,
                Content = iosOutputFrame,
            };
            iosOutputShadowFrame.SetValue(ShadowFrame.IsSelectedProperty, false);

            var iosStack = new StackLayout {
                Children = { iosCriteriaShadowFrame, iosResultsLabel, iosOutputShadowFrame },
            };
            var iosOn = new On {
                Platform = new List<string>(1) { "iOS" },
                Value = iosStack,
            };

            var platformContent = new OnPlatform<View> {
                Platforms = { androidOn, iosOn },
            };

            var innerStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageContentInnerStack",
                Padding = new Thickness(0, 20, 0, 0),
                Children = { (View)platformContent },
            };

            // Disclaimer
            var disclaimerLabel = new Label {
                AutomationId = "StaticCalcOutputPageDisclaimerLabel",
                FontSize = 10,
            };
            disclaimerLabel.SetBinding(Label.TextProperty, "Disclaimer");

            var disclaimerStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageDisclaimerStack",
                Padding = new Thickness(20, 20, 16, 0),
                Children = { disclaimerLabel },
            };

            var contentStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageContentStack",
                Padding = new Thickness(0, 0, 0, 20),
                Children = { innerStack, disclaimerStack },
            };

            var scrollView = new ScrollView {
                AutomationId = "StaticCalcOutputPageContentScroll",
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                Padding = new Thickness(0, 0, 16, 0),
            };
            scrollView.PropertyChanged += ScrollVw_PropertyChanged;
            scrollView.Content = contentStack;

            var mainStack = new StackLayout {
                AutomationId = "StaticCalcOutputPageMainStack",
                BackgroundColor = new Color(0.98039216f, 0.98039216f, 0.98039216f, 1f),
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 0, 0, 0),
                Children = { headerGrid, scrollView },
            };

            // Named elements
            var nameScope = global::Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new global::Microsoft.Maui.Controls.Internals.NameScope();
            global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("StaticCalculatorOutputViewRef", this);
            if (StyleId == null) {
                StyleId = "StaticCalculatorOutputViewRef";
            }
            nameScope.RegisterName("ScrollVw", scrollView);
            if (scrollView.StyleId == null) {
                scrollView.StyleId = "ScrollVw";
            }
            StaticCalculatorOutputViewRef = this;
            ScrollVw = scrollView;

            // Item templates
            androidInputTemplate.LoadTemplate = new AndroidInputItemTemplate {
                root = this,
                parentValues = new object[] { androidInputTemplate, androidInputStack, androidCriteriaOuterStack, androidCriteriaGrid, androidCriteriaFrame, androidStack, androidOn, platformContent, innerStack, contentStack, scrollView, mainStack, this },
            }.LoadDataTemplate;

            androidOutputTemplate.LoadTemplate = new AndroidOutputItemTemplate {
                root = this,
                parentValues = new object[] { androidOutputTemplate, androidOutputStack, androidOutputOuterStack, androidOutputGrid, androidOutputFrame, androidStack, androidOn, platformContent, innerStack, contentStack, scrollView, mainStack, this },
            }.LoadDataTemplate;

            iosInputTemplate.LoadTemplate = new IosInputItemTemplate {
                root = this,
                parentValues = new object[] { iosInputTemplate, iosInputStack, iosCriteriaOuterStack, iosCriteriaGrid, iosCriteriaFrame, iosCriteriaShadowFrame, iosStack, iosOn, platformContent, innerStack, contentStack, scrollView, mainStack, this },
            }.LoadDataTemplate;

            iosOutputTemplate.LoadTemplate = new IosOutputItemTemplate {
                root = this,
                parentValues = new object[] { iosOutputTemplate, iosOutputStack, iosOutputOuterStack, iosOutputGrid, iosOutputFrame, iosOutputShadowFrame, iosStack, iosOn, platformContent, innerStack, contentStack, scrollView, mainStack, this },
            }.LoadDataTemplate;

            Content = mainStack;
        }

        private object FindStaticResource(string key) {
            if (Resources.TryGetValue(key, out var value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value is OnPlatform<string> onPlatform ? (string)onPlatform : value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
