/*
 * Builds a share form in code: recipients with contact chips, subject, message, attach-progress
 * and document sections, and a send button, all bound to the "FileCardSharePage" object of the
 * "Locator" resource. The transparent BoxView under the send button works as a flag. While it is
 * visible, each ScrollView height change clears IsEnableSelectContacts and IsAddFiles on
 * Viewmodel. The chip methods show or hide it. InitializeComponent assigns the fields, so the
 * other methods rely on the constructor having run.
 */
using System.ComponentModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Layouts;
using PowerSnap.Controls;
using PowerSnap.Infrastructure;
using PowerSnap.Template;
using Renvetor.ElneLia.Mobile.Shared.Controls;
using MaterialFrame = PowerSnap.Controls.MaterialFrame;
using BorderlessMaterialEntry = PowerSnap.Controls.BorderlessMaterialEntry;

namespace PowerSnap.Views;

public partial class FileCardSharePage : BaseContentPage
{
    /// <summary>
    /// Assigned only in InitializeComponent, from the same objects it registers in the name scope.
    /// </summary>
    private FileCardSharePage FileCardSharePageView;
    private ScrollView ScrollVw;
    private BorderlessMaterialEntry SubjectTextFld;
    private Button SendButton;
    private BoxView boxview;

	/// <summary>
	/// Initializes a new instance of the <see cref="FileCardSharePage"/> class.
	/// </summary>
	public FileCardSharePage()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Shows the flag BoxView, so later height changes keep clearing both flags until DisableChip
    /// or AnimalChip_OpenCommand hides it.
    /// </summary>
    public void EnableChipWithAnimation()
    {
        Viewmodel.IsEnableSelectContacts = false;
		Viewmodel.IsAddFiles = false;
        boxview.IsVisible = true;
    }

    public void DisableChip()
    {
        boxview.IsVisible = false;
    }

    /// <summary>
    /// Animal Chip Opening click action.
    /// </summary>
    /// <param name="sender">Animation action sender.</param>
    /// <param name="e">Event argument.</param>
    private void AnimalChip_OpenCommand(
        object? sender,
        EventArgs e)
    {
        Viewmodel.IsEnableSelectContacts = true;
        boxview.IsVisible = false;
    }

    /// <summary>
    /// Select contact refresh view completed.
    /// </summary>
    private void SelectedContactRefreshCompleted()
    {
        Viewmodel.StopSelectProgressStatus();
    }

    /// <summary>
    /// Scroll view action for entry value change.
    /// </summary>
    /// <param name="sender">UI sender.</param>
    /// <param name="e">Event argument.</param>
    private void ScrollVw_PropertyChanged(
        object? sender,
        System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Every other property change on the scroll view is ignored.
        if (e.PropertyName == nameof(ScrollView.Height))
        {
            if (boxview.IsVisible)
            {
                Viewmodel.IsEnableSelectContacts = false;
                Viewmodel.IsAddFiles = false;
            }
        }
    }

    /// <summary>
    /// Builds the page layout.
    /// </summary>
    private void InitializeComponent()
    {
        Microsoft.Maui.Controls.Internals.INameScope nameScope =
            Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);

        var mainStack = new StackLayout();
        var scrollView = new ScrollView();
        var subjectEntry = new BorderlessMaterialEntry();
        var sendButton = new Button();
        var endBoxView = new BoxView();

        nameScope.RegisterName("FileCardSharePageView", this);
        nameScope.RegisterName("ScrollVw", scrollView);
        nameScope.RegisterName("SubjectTextFld", subjectEntry);
        nameScope.RegisterName("SendButton", sendButton);
        nameScope.RegisterName("boxview", endBoxView);

        FileCardSharePageView = this;
        ScrollVw = scrollView;
        SubjectTextFld = subjectEntry;
        SendButton = sendButton;
        boxview = endBoxView;

        Resources = new ResourceDictionary
        {
            { "AttachedDocCell", new DataTemplate(LoadAttachedDocCell) }
        };

        SetDynamicResource(Shell.BackgroundColorProperty, "backgroundColor");
        Shell.SetNavBarIsVisible(this, false);
        Shell.SetTabBarIsVisible(this, false);
        Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
        SetBinding(BindingContextProperty, new Binding("FileCardSharePage", source: FindStaticResource("Locator")));

        var inverseBoolean = (IValueConverter)FindStaticResource("inverseBooleanConv");

        // Main stack
        mainStack.AutomationId = "FileCardSharePageMainStack";
        mainStack.Orientation = StackOrientation.Vertical;
        mainStack.VerticalOptions = LayoutOptions.FillAndExpand;
        mainStack.HorizontalOptions = LayoutOptions.FillAndExpand;

        var header = new CustomHeaderTemplate();
        header.SetBinding(BindingContextProperty, new Binding("FileCardSharePage", source: FindStaticResource("Locator")));
        header.SetValue(CustomHeaderTemplate.ParentContentViewProperty, "FileCardSharePageView");
        header.SetBinding(CustomHeaderTemplate.HeaderTitleProperty, "FileEmailPageTitle");
        mainStack.Children.Add(header);

        scrollView.AutomationId = "FileCardSharePageContentScroll";
        scrollView.VerticalOptions = LayoutOptions.FillAndExpand;
        scrollView.HorizontalOptions = LayoutOptions.FillAndExpand;
        scrollView.PropertyChanged += ScrollVw_PropertyChanged;

        var contentGrid = new Grid
        {
            AutomationId = "FileCardSharePageContentGrid",
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };

        // Recipients
        var toEmailGrid = new Grid
        {
            AutomationId = "FileCardSharePageToEmailGrid",
            Padding = new Thickness(20, 20, 20, 0)
        };
        Grid.SetRow(toEmailGrid, 0);

        var toEmailInnerGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(90, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(10, GridUnitType.Star))
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };

        var toEmailFrame = new CustomShadowFrame
        {
            Padding = new Thickness(1),
            Margin = new Thickness(0),
            CornerRadius = 8f,
            HasShadow = true,
            HeightRequest = 60
        };
        Grid.SetRow(toEmailFrame, 0);
        Grid.SetColumn(toEmailFrame, 0);

        var contactsRefreshView = new RefreshView
        {
            RefreshColor = Colors.Transparent
        };
        contactsRefreshView.SetBinding(RefreshView.IsRefreshingProperty, "RefreshSelectedContacts");
        contactsRefreshView.SetBinding(RefreshView.CommandProperty, "RefreshCollectionCommand");

        var toEmailStack = new StackLayout();
        var toEmailEntry = new BorderlessMaterialEntry();
        toEmailEntry.SetBinding(BorderlessMaterialEntry.TextProperty, "ChipText");
        toEmailEntry.SetValue(BorderlessMaterialEntry.PlaceholderProperty, "To:");
        toEmailEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
        toEmailEntry.VerticalOptions = LayoutOptions.FillAndExpand;
        toEmailEntry.SetValue(BorderlessMaterialEntry.PlaceholderColorProperty, Colors.Gray);
        toEmailEntry.SetValue(BorderlessMaterialEntry.FontSizeProperty, 14);
        toEmailEntry.SetBinding(BorderlessMaterialEntry.EntryUnfocusedCommandProperty, "EmailIdEnterUnfocusedCommand");
        toEmailEntry.SetBinding(BorderlessMaterialEntry.EntryTextChangedCommandProperty, "EmailIdEnterTextChangedCommand");
        toEmailEntry.Visual = VisualMarker.Default;
        toEmailStack.Children.Add(toEmailEntry);
        contactsRefreshView.Content = toEmailStack;
        toEmailFrame.Content = contactsRefreshView;
        toEmailInnerGrid.Children.Add(toEmailFrame);

        var contactIcon = new Label
        {
            AutomationId = "FileCardSharePageContactIconLabel",
            Text = "\uF234",
            FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
            FontSize = 25,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetColumn(contactIcon, 1);
        Grid.SetRow(contactIcon, 0);
        contactIcon.SetDynamicResource(Label.TextColorProperty, "backgroundColor");
        var contactTap = new TapGestureRecognizer();
        contactTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenContactCommand");
        contactIcon.GestureRecognizers.Add(contactTap);
        toEmailInnerGrid.Children.Add(contactIcon);

        var chipStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(chipStack, 1);
        Grid.SetColumnSpan(chipStack, 1);

        var chipLayout = new FlexLayout
        {
            JustifyContent = FlexJustify.End,
            Padding = new Thickness(0, 4, 0, 0),
            Margin = new Thickness(5, 0, 5, 5),
            Wrap = FlexWrap.Wrap
        };
        chipLayout.SetBinding(VisualElement.IsVisibleProperty, "IsChipVisible");
        chipLayout.SetBinding(BindableLayout.ItemsSourceProperty, "SelectedContactList", BindingMode.TwoWay);
        BindableLayout.SetItemTemplate(chipLayout, new DataTemplate(LoadContactChip));
        chipStack.Children.Add(chipLayout);
        toEmailInnerGrid.Children.Add(chipStack);
        toEmailGrid.Children.Add(toEmailInnerGrid);
        contentGrid.Children.Add(toEmailGrid);

        // Subject
        var subjectStack = new StackLayout
        {
            AutomationId = "FileCardSharePageSubjectStack",
            Padding = new Thickness(20, 20, 20, 0),
            Spacing = 10
        };
        Grid.SetRow(subjectStack, 1);

        var subjectFrame = new CustomShadowFrame
        {
            AutomationId = "FileCardSharePageSubjectFrame",
            Padding = new Thickness(1),
            CornerRadius = 8f,
            HasShadow = true
        };

        subjectEntry.AutomationId = "AdditionalDocPageSubjectEntry";
        subjectEntry.Visual = VisualMarker.Default;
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

        // Message
        var messageStack = new StackLayout
        {
            AutomationId = "FileCardSharePageMessageStack",
            Padding = new Thickness(20, 20, 20, 0)
        };
        Grid.SetRow(messageStack, 2);

        var messageFrame = new CustomShadowFrame
        {
            AutomationId = "FileCardSharePageMessageFrame",
            Padding = new Thickness(1),
            HeightRequest = 180,
            BackgroundColor = (Color)FindStaticResource("WhiteColor"),
            CornerRadius = 12f,
            HasShadow = true
        };

        var messageEditor = new CustomEditorPage
        {
            AutomationId = "FileCardSharePageMessageEditor",
            Visual = VisualMarker.Default,
            HeightRequest = 200,
            Margin = new Thickness(5, 0, 0, 0),
            BackgroundColor = Colors.Transparent,
            Placeholder = "Brief Message *",
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        messageEditor.SetBinding(CustomEditorPage.EntryTextChangedCommandProperty, "MessageUnfocusedCommand");
        messageEditor.SetBinding(CustomEditorPage.EntryUnfocusedCommandProperty, "MessageUnfocusedCommand");
        messageEditor.SetBinding(CustomEditorPage.TextProperty, "MessageValue", BindingMode.TwoWay);
        messageEditor.SetValue(CustomEditorPage.PlaceholderColorProperty, Colors.Gray);
        messageFrame.Content = messageEditor;
        messageStack.Children.Add(messageFrame);
        contentGrid.Children.Add(messageStack);

        // Attach progress
        var attachProgressStack = new StackLayout
        {
            AutomationId = "FileCardSharePageAttachProgressStack",
            Padding = new Thickness(20, 20, 20, 0),
            Spacing = 0,
            Orientation = StackOrientation.Vertical
        };
        Grid.SetRow(attachProgressStack, 3);
        attachProgressStack.SetBinding(VisualElement.IsVisibleProperty, "IsDocumentEmail", converter: inverseBoolean);

        var attachProgressInnerStack = new StackLayout
        {
            AutomationId = "FileCardSharePageAttackProgressInnerStack",
            Orientation = StackOrientation.Horizontal
        };

        attachProgressInnerStack.Children.Add(new Label
        {
            AutomationId = "FileCardSharePageAttachProgressLabel",
            Text = "Attach File Progress",
            FontSize = 14,
            VerticalTextAlignment = TextAlignment.Center
        });

        var attachProgressSwitch = new Switch
        {
            AutomationId = "FileCardSharePageAttackProgressSwitch",
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        attachProgressSwitch.SetBinding(Switch.IsToggledProperty, "IsAttachProgress", BindingMode.TwoWay);
        attachProgressSwitch.SetBinding(VisualElement.IsEnabledProperty, "IsAttachToggleEnabled");
        attachProgressSwitch.SetDynamicResource(Switch.OnColorProperty, "backgroundColor");
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            attachProgressSwitch.Style = (Style)FindStaticResource("SwitchStyle");
        }
        attachProgressInnerStack.Children.Add(attachProgressSwitch);
        attachProgressStack.Children.Add(attachProgressInnerStack);
        contentGrid.Children.Add(attachProgressStack);

        // Warning message
        var warningStack = new StackLayout
        {
            AutomationId = "FileCardSharePageWarningMessageStack",
            Padding = new Thickness(20, 0, 20, 5),
            Spacing = 0
        };
        Grid.SetRow(warningStack, 4);
        warningStack.SetBinding(VisualElement.IsVisibleProperty, "IsDocumentEmail", converter: inverseBoolean);

        var warningLabel = new Label
        {
            AutomationId = "FileCardSharePageWarningMessageLabel",
            TextColor = Colors.Red,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };
        warningLabel.SetBinding(Label.TextProperty, "WarningMessage");
        warningLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowWarning");
        warningStack.Children.Add(warningLabel);
        contentGrid.Children.Add(warningStack);

        // Documents
        var documentAttachStack = new StackLayout
        {
            AutomationId = "FileCardSharePageDocumentAttachStack",
            Padding = new Thickness(0),
            Margin = new Thickness(20, 0, 20, 0),
            BackgroundColor = Colors.Transparent
        };
        Grid.SetRow(documentAttachStack, 5);
        documentAttachStack.SetBinding(VisualElement.IsVisibleProperty, "IsDocumentEmail", converter: inverseBoolean);

        var documentAttachFrame = new MaterialFrame
        {
            AutomationId = "FileCardSharePageDocumentAttachFrame",
            Padding = new Thickness(1),
            CornerRadius = 12f,
            HasShadow = true
        };

        var documentAttachInnerStack = new StackLayout
        {
            AutomationId = "FileCardSharePageDocumentAttachInnerStack",
            Margin = new Thickness(16, 0, 0, 16)
        };

        var documentHeaderStack = new StackLayout
        {
            BackgroundColor = Colors.Transparent,
            Orientation = StackOrientation.Horizontal,
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        documentHeaderStack.SetBinding(VisualElement.IsVisibleProperty, "IsOptionalInfoVisible");

        documentHeaderStack.Children.Add(new Label
        {
            AutomationId = "FileCardSharePageDocumentLabel",
            FontFamily = (string)FindStaticResource("NunitoExtraBold"),
            FontSize = 16,
            Text = "Documents",
            TextColor = Colors.Black,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        });

        var attachLabel = new Label
        {
            AutomationId = "FileCardSharePageDocumentAttachLabel",
            BackgroundColor = Colors.Transparent,
            Text = "+ ATTACH",
            FontSize = 14,
            Margin = new Thickness(0, 0, 25, 0),
            FontFamily = (string)FindStaticResource("NunitoBold"),
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        attachLabel.SetBinding(Label.TextColorProperty, "AttachButtonColor");
        var attachTap = new TapGestureRecognizer();
        attachTap.SetBinding(TapGestureRecognizer.CommandProperty, "AttachTappedCommand");
        attachLabel.GestureRecognizers.Add(attachTap);
        documentHeaderStack.Children.Add(attachLabel);
        documentAttachInnerStack.Children.Add(documentHeaderStack);

        var optimizeLabel = new Label
        {
            AutomationId = "FileCardSharePageOptimizeLabel",
            Text = "To optimize this app, viewing is unavailable.",
            FontSize = 12,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Center
        };
        optimizeLabel.SetDynamicResource(Label.TextColorProperty, "GrayColor");
        documentAttachInnerStack.Children.Add(optimizeLabel);

        var attachedDocumentList = new StackLayout
        {
            AutomationId = "FileCardSharePageAttachedDocumentList",
            Spacing = 15,
            Margin = new Thickness(0, 8, 0, 0)
        };
        attachedDocumentList.SetBinding(BindableLayout.ItemsSourceProperty, "AttachDocuments");
        BindableLayout.SetItemTemplate(attachedDocumentList, (DataTemplate)FindStaticResource("AttachedDocCell"));
        documentAttachInnerStack.Children.Add(attachedDocumentList);

        documentAttachFrame.Content = documentAttachInnerStack;
        documentAttachStack.Children.Add(documentAttachFrame);
        contentGrid.Children.Add(documentAttachStack);

        // Send button
        var sendButtonStack = new StackLayout
        {
            AutomationId = "FileCardSharePageSendButtonStack",
            VerticalOptions = LayoutOptions.EndAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 15, 0, 0),
            Padding = new Thickness(0)
        };
        Grid.SetRow(sendButtonStack, 6);

        sendButton.AutomationId = "FileCardSharePageSendButton";
        sendButton.FontFamily = (string)FindStaticResource("NunitoBold");
        sendButton.IsVisible = true;
        sendButton.SetBinding(VisualElement.BackgroundProperty, "SendButtonBgColor");
        sendButton.CornerRadius = 5;
        sendButton.HeightRequest = 40;
        sendButton.HorizontalOptions = LayoutOptions.FillAndExpand;
        sendButton.VerticalOptions = LayoutOptions.End;
        sendButton.Text = "SEND";
        sendButton.SetBinding(VisualElement.BackgroundColorProperty, "SendButtonBgColor");
        sendButton.SetDynamicResource(VisualElement.StyleProperty, "ButtonStyle");
        sendButton.Margin = new Thickness(20, 0, 20, 30);
        sendButton.SetBinding(Button.CommandProperty, "SendButtonTappedCommand");
        sendButton.SetBinding(VisualElement.IsEnabledProperty, "IsSaveBtnEnabled");
        sendButtonStack.Children.Add(sendButton);

        endBoxView.AutomationId = "FileCardSharePageEndBoxView";
        endBoxView.Color = Colors.Transparent;
        sendButtonStack.Children.Add(endBoxView);
        contentGrid.Children.Add(sendButtonStack);

        scrollView.Content = contentGrid;
        mainStack.Children.Add(scrollView);
        Content = mainStack;
    }

    /// <summary>
    /// Looks up a resource on the page first and then in the application resources.
    /// </summary>
    /// <param name="key">Resource key.</param>
    /// <returns>The resource value.</returns>
    private object FindStaticResource(string key)
    {
        // Page resources are checked first, which is how the "AttachedDocCell" template added in
        // InitializeComponent is found.
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            // Font resources are OnPlatform values; a platform build resolves them, this one picks the value here.
            return value is OnPlatform<string> onPlatform ? (string)onPlatform : value;
        }

        // A key missing from both dictionaries, such as "Locator" or "SwitchStyle", makes page
        // construction throw.
        throw new KeyNotFoundException($"Resource '{key}' not found.");
    }
}
