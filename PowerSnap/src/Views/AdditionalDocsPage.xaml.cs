/*
 * Builds the additional-documents email page in code, binding the page and its header to the
 * Locator resource's AdditionalDocsPage value, and stacks recipient, subject, message, attachment
 * and send sections in a scrolling grid.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using PowerSnap.Controls;
using PowerSnap.Infrastructure;
using PowerSnap.Template;
using CustomShadowFrame = Renvetor.ElneLia.Mobile.Shared.Controls.CustomShadowFrame;


namespace PowerSnap.Views
{
    public partial class AdditionalDocsPage : BaseContentPage
    {
        public AdditionalDocsPage()
        {
            InitializeComponent();

        }

        private void ScrollVw_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Register keeps any existing StyleId and fills it with the name only when empty.
        /// </summary>
        private void InitializeComponent()
        {
            object StaticResource(string key) => Application.Current!.Resources[key] is OnPlatform<string> onPlatform ? (string)onPlatform : Application.Current!.Resources[key];
            var materialVisual = new VisualTypeConverter().ConvertFromInvariantString("Material");

            var scrollView = new ScrollView();
            var subjectEntry = new BorderlessMaterialEntry();
            var sendButton = new Button();
            var spacer = new BoxView();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            void Register(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                element.StyleId ??= name;
            }
            Register("AddDocsPageRef", this);
            Register("ScrollVw", scrollView);
            Register("SubjectTextFld", subjectEntry);
            Register("SendButton", sendButton);
            Register("boxview", spacer);

            AddDocsPageRef = this;
            ScrollVw = scrollView;
            SubjectTextFld = subjectEntry;
            SendButton = sendButton;
            boxview = spacer;

            var attachedDocCell = new DataTemplate(LoadAttachedDocCell);
            Resources = new ResourceDictionary { { "AttachedDocCell", attachedDocCell } };

            SetDynamicResource(Shell.BackgroundColorProperty, "backgroundColor");
            SetBinding(BindingContextProperty, new Binding("AdditionalDocsPage", source: StaticResource("Locator")));
            Shell.SetNavBarIsVisible(this, false);
            Shell.SetTabBarIsVisible(this, false);
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
            BackgroundColor = Color.FromArgb("#FAFAFA");

            var mainStack = new StackLayout
            {
                AutomationId = "AdditionalDocPageMainStack",
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var header = new CustomHeaderTemplate();
            header.SetBinding(BindingContextProperty, new Binding("AdditionalDocsPage", source: StaticResource("Locator")));
            header.SetValue(CustomHeaderTemplate.ParentContentViewProperty, "AddDocsPageRef");
            header.SetValue(CustomHeaderTemplate.HeaderTitleProperty, "Additional Documents");
            mainStack.Children.Add(header);

            scrollView.AutomationId = "AdditionalDocPageContentScroll";
            scrollView.PropertyChanged += ScrollVw_PropertyChanged;
            scrollView.VerticalOptions = LayoutOptions.FillAndExpand;
            scrollView.HorizontalOptions = LayoutOptions.FillAndExpand;

            var contentGrid = new Grid
            {
                AutomationId = "AdditionalDocPageContentGrid",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Recipients
            var toEmailGrid = new Grid
            {
                AutomationId = "AdditionalDocPageToEmailGrid",
                Padding = new Thickness(20, 20, 20, 0)
            };
            Grid.SetRow(toEmailGrid, 0);

            var recipientGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(90, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var recipientFrame = new CustomShadowFrame
            {
                Padding = new Thickness(1),
                CornerRadius = 8,
                HasShadow = true,
                Margin = new Thickness(0),
                HeightRequest = 60
            };
            Grid.SetRow(recipientFrame, 0);
            Grid.SetColumn(recipientFrame, 0);

            var recipientRefresh = new RefreshView { RefreshColor = Colors.Transparent };
            recipientRefresh.SetBinding(RefreshView.IsRefreshingProperty, "RefreshSelectedContacts");
            recipientRefresh.SetBinding(RefreshView.CommandProperty, "RefreshCollectionCommand");

            var recipientStack = new StackLayout { Orientation = StackOrientation.Vertical };

            var recipientEntry = new BorderlessMaterialEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            recipientEntry.SetBinding(BorderlessMaterialEntry.TextProperty, "ChipText");
            recipientEntry.SetValue(BorderlessMaterialEntry.PlaceholderProperty, "To:");
            recipientEntry.SetValue(BorderlessMaterialEntry.PlaceholderColorProperty, Colors.Gray);
            recipientEntry.SetValue(BorderlessMaterialEntry.FontSizeProperty, 14);
            recipientEntry.SetBinding(BorderlessMaterialEntry.EntryUnfocusedCommandProperty, "EmailIdEnterUnfocusedCommand");
            recipientEntry.SetBinding(BorderlessMaterialEntry.EntryTextChangedCommandProperty, "EmailIdEnterTextChangedCommand");
            recipientEntry.SetValue(VisualElement.VisualProperty, materialVisual);
            recipientStack.Children.Add(recipientEntry);
            recipientRefresh.Content = recipientStack;
            recipientFrame.Content = recipientRefresh;
            recipientGrid.Children.Add(recipientFrame);

            var contactIcon = new Label
            {
                AutomationId = "AdditionalDocPageListEmailIconLabel",
                Margin = new Thickness(5, 0, 0, 0),
                Text = "\uF234",
                FontFamily = (string)StaticResource("FontAwesomeSolid"),
                FontSize = 25,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(contactIcon, 0);
            Grid.SetColumn(contactIcon, 1);
            contactIcon.SetDynamicResource(Label.TextColorProperty, "backgroundColor");
            var openContactTap = new TapGestureRecognizer();
            openContactTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenContactCommand");
            contactIcon.GestureRecognizers.Add(openContactTap);
            recipientGrid.Children.Add(contactIcon);

            var chipStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(chipStack, 1);
            Grid.SetColumnSpan(chipStack, 1);

            var chipLayout = new FlexLayout
            {
                BackgroundColor = Colors.White,
                JustifyContent = FlexJustify.Start,
                Padding = new Thickness(0, 4, 0, 0),
                Wrap = FlexWrap.Wrap
            };
            chipLayout.SetBinding(VisualElement.IsVisibleProperty, "IsChipVisible");
            chipLayout.SetBinding(BindableLayout.ItemsSourceProperty, "SelectedContactList", BindingMode.TwoWay);
            BindableLayout.SetItemTemplate(chipLayout, new DataTemplate(LoadContactChip));
            chipStack.Children.Add(chipLayout);
            recipientGrid.Children.Add(chipStack);
            toEmailGrid.Children.Add(recipientGrid);
            contentGrid.Children.Add(toEmailGrid);

            // Subject
            var subjectStack = new StackLayout
            {
                AutomationId = "AdditionalDocPageSubjectStack",
                Padding = new Thickness(20, 20, 20, 0),
                Spacing = 10
            };
            Grid.SetRow(subjectStack, 1);

            var subjectFrame = new CustomShadowFrame
            {
                AutomationId = "AdditionalDocPageSubjectFrame",
                Padding = new Thickness(1),
                CornerRadius = 8,
                HasShadow = true
            };

            subjectEntry.AutomationId = "AdditionalDocPageSubjectEntry";
            subjectEntry.SetValue(VisualElement.VisualProperty, materialVisual);
            subjectEntry.SetValue(BorderlessMaterialEntry.FontSizeProperty, 15);
            subjectEntry.SetBinding(BorderlessMaterialEntry.TextProperty, "SubjectValue", BindingMode.TwoWay);
            subjectEntry.SetBinding(BorderlessMaterialEntry.EntryUnfocusedCommandProperty, "SubjectUnfocusedCommand");
            subjectEntry.SetBinding(BorderlessMaterialEntry.EntryTextChangedCommandProperty, "SubjectUnfocusedCommand");
            subjectEntry.SetValue(BorderlessMaterialEntry.IsNumericKeyboardProperty, false);
            subjectEntry.SetValue(BorderlessMaterialEntry.PlaceholderProperty, "Subject *");
            subjectEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            subjectEntry.Margin = new Thickness(0, 0, 0, 0);
            subjectFrame.Content = subjectEntry;
            subjectStack.Children.Add(subjectFrame);
            contentGrid.Children.Add(subjectStack);

            // Brief message
            var messageStack = new StackLayout
            {
                AutomationId = "AdditionalDocPageBriefMessageStack",
                Padding = new Thickness(20, 20, 20, 0)
            };
            Grid.SetRow(messageStack, 2);

            var messageFrame = new CustomShadowFrame
            {
                AutomationId = "AdditionalDocPageBriefMessageFrame",
                BackgroundColor = (Color)StaticResource("WhiteColor"),
                HeightRequest = 180,
                Padding = new Thickness(1),
                CornerRadius = 12,
                HasShadow = true
            };

            var messageEditor = new CustomEditorPage
            {
                AutomationId = "AdditionalDocPageBriefMessageEntry",
                HeightRequest = 200,
                BackgroundColor = Colors.Transparent,
                Placeholder = "Brief Message *",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            messageEditor.SetValue(VisualElement.VisualProperty, materialVisual);
            messageEditor.SetBinding(CustomEditorPage.EntryTextChangedCommandProperty, "MessageUnfocusedCommand");
            messageEditor.SetBinding(CustomEditorPage.EntryUnfocusedCommandProperty, "MessageUnfocusedCommand");
            messageEditor.SetBinding(CustomEditorPage.TextProperty, "MessageValue", BindingMode.TwoWay);
            messageEditor.SetValue(CustomEditorPage.PlaceholderColorProperty, Colors.Gray);
            messageFrame.Content = messageEditor;
            messageStack.Children.Add(messageFrame);
            contentGrid.Children.Add(messageStack);

            // Attachments
            var attachStack = new StackLayout
            {
                AutomationId = "AdditionalDocPageAttachStack",
                Margin = new Thickness(20),
                BackgroundColor = Colors.Transparent
            };
            Grid.SetRow(attachStack, 3);

            var attachFrame = new CustomShadowFrame
            {
                AutomationId = "AdditionalDocPageAttachFrame",
                Padding = new Thickness(1),
                CornerRadius = 12,
                HasShadow = true
            };

            var attachInnerStack = new StackLayout
            {
                AutomationId = "AdditionalDocPageAttachInnerStack",
                Margin = new Thickness(16, 16, 0, 16)
            };

            var documentHeaderStack = new StackLayout
            {
                AutomationId = "AdditionalDocPageDocumentStack",
                BackgroundColor = Colors.Transparent,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            documentHeaderStack.SetBinding(VisualElement.IsVisibleProperty, "IsOptionalInfoVisible");

            var documentsLabel = new Label
            {
                AutomationId = "AdditionalDocPageDocumentLabel",
                FontFamily = (string)StaticResource("NunitoExtraBold"),
                FontSize = 16,
                Text = "Documents",
                TextColor = Colors.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            documentHeaderStack.Children.Add(documentsLabel);

            var attachLabel = new Label
            {
                AutomationId = "AdditionalDocPageAttachButton",
                BackgroundColor = Colors.Transparent,
                Text = "+ ATTACH",
                FontSize = 14,
                Margin = new Thickness(0, 0, 25, 0),
                FontFamily = (string)StaticResource("NunitoBold"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            attachLabel.SetDynamicResource(Label.TextColorProperty, "backgroundColor");
            var attachTap = new TapGestureRecognizer();
            attachTap.SetBinding(TapGestureRecognizer.CommandProperty, "AttachTappedCommand");
            attachLabel.GestureRecognizers.Add(attachTap);
            documentHeaderStack.Children.Add(attachLabel);
            attachInnerStack.Children.Add(documentHeaderStack);

            var documentDescription = new Label
            {
                AutomationId = "AdditionalDocPageDocumentDescriptionLabel",
                Text = "To optimize this app, viewing is unavailable.",
                TextColor = Color.FromArgb("#A8A8A8"),
                FontSize = 11,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 5, 0, 0)
            };
            attachInnerStack.Children.Add(documentDescription);

            var documentList = new StackLayout
            {
                AutomationId = "AdditionalDocPageDocumentListStack",
                Spacing = 15,
                Margin = new Thickness(0, 8, 0, 0)
            };
            documentList.SetBinding(BindableLayout.ItemsSourceProperty, "AttachDocuments");
            BindableLayout.SetItemTemplate(documentList, attachedDocCell);
            attachInnerStack.Children.Add(documentList);
            attachFrame.Content = attachInnerStack;
            attachStack.Children.Add(attachFrame);
            contentGrid.Children.Add(attachStack);

            // Send
            var sendStack = new StackLayout
            {
                AutomationId = "AdditionalDocPageSendButtonStack",
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0)
            };
            Grid.SetRow(sendStack, 4);

            sendButton.AutomationId = "AdditionalDocPageSendButton";
            sendButton.FontFamily = (string)StaticResource("NunitoBold");
            sendButton.IsVisible = true;
            sendButton.SetBinding(VisualElement.BackgroundProperty, "SaveButtonBgColor");
            sendButton.CornerRadius = 5;
            sendButton.HeightRequest = 40;
            sendButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            sendButton.SetDynamicResource(VisualElement.StyleProperty, "ButtonStyle");
            sendButton.VerticalOptions = LayoutOptions.End;
            sendButton.Text = "SEND";
            sendButton.Margin = new Thickness(20, 15, 20, 30);
            sendButton.SetBinding(Button.CommandProperty, "SendButtonTappedCommand");
            sendButton.SetBinding(VisualElement.IsEnabledProperty, "IsSaveBtnEnabled");
            sendStack.Children.Add(sendButton);

            spacer.HeightRequest = 5;
            spacer.Color = Colors.Transparent;
            sendStack.Children.Add(spacer);
            contentGrid.Children.Add(sendStack);

            scrollView.Content = contentGrid;
            mainStack.Children.Add(scrollView);
            Content = mainStack;
        }
    }
}
