/*
 * Builds a contact picker popup that slides in and out from the bottom: a close button above a
 * rounded white card with a title, search bar, File/Phone segment, contact list and ADD button.
 * The list shows FilteredEmailList and trades places with a "No Contacts" panel through the page's
 * NoContacts flag. Search, segment and close events go to handlers on this page.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using Renvetor.ELLETEC.Mobile.Core.Animations;
using Renvetor.ELLETEC.Mobile.Core.Converters;
using Renvetor.ElneLia.Mobile.Shared.Helpers;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer {

    public partial class FileCardEmailContactListPopup : global::Renvetor.ELLETEC.Mobile.Core.Pages.PopupPage {

        /// <summary>
        /// Each field is also registered in the page's name scope under its own name;
        /// FileCardEmailVwRef is the page itself.
        /// </summary>
        private FileCardEmailContactListPopup FileCardEmailVwRef;
        private Grid parentPopupStack;
        private Label LblHeader;
        private SearchBar filterText;
        private CollectionView collectionView;
        private Button BtnAdd;

        /// <summary>
        /// Builds a row of the "ContactsCellTemplate" resource.
        /// </summary>
        private sealed class ContactsCellTemplateLoader {
            public object[] parentValues;
            public FileCardEmailContactListPopup root;

            /// <summary>
            /// Each call creates a new template and its content, so every row gets its own view
            /// tree.
            /// </summary>
            public object LoadDataTemplate() => root.CreateContactsCellTemplate().CreateContent();
        }

        /// <summary>
        /// Builds a row of the contact list.
        /// </summary>
        private sealed class ContactItemTemplateLoader {
            public object[] parentValues;
            public FileCardEmailContactListPopup root;

            public object LoadDataTemplate() => root.CreateContactItemTemplate().CreateContent();
        }

        /// <summary>
        /// A font family of the app's resources, which are OnPlatform values where no device build resolved them.
        /// </summary>
        private static string Font(string key) {
            var value = Application.Current.Resources[key];
            // An OnPlatform value converts implicitly to the running platform's string; anything
            // else is cast directly.
            return value is OnPlatform<string> onPlatform ? onPlatform : (string)value;
        }

        /// <summary>
        /// Run this before reading the named fields, which are non-null once it returns.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("FileCardEmailVwRef")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("parentPopupStack")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("LblHeader")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("filterText")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("collectionView")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("BtnAdd")]
        private void InitializeComponent() {
            var rootStack = new StackLayout();
            var mainGrid = new Grid();
            var headerLabel = new Label();
            var searchBar = new SearchBar();
            var contactsView = new CollectionView();
            var addButton = new Button();

            INameScope ns = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, ns);
            ns.RegisterName("FileCardEmailVwRef", this);
            if (this.StyleId is null) this.StyleId = "FileCardEmailVwRef";
            ns.RegisterName("parentPopupStack", mainGrid);
            if (mainGrid.StyleId is null) mainGrid.StyleId = "parentPopupStack";
            ns.RegisterName("LblHeader", headerLabel);
            if (headerLabel.StyleId is null) headerLabel.StyleId = "LblHeader";
            ns.RegisterName("filterText", searchBar);
            if (searchBar.StyleId is null) searchBar.StyleId = "filterText";
            ns.RegisterName("collectionView", contactsView);
            if (contactsView.StyleId is null) contactsView.StyleId = "collectionView";
            ns.RegisterName("BtnAdd", addButton);
            if (addButton.StyleId is null) addButton.StyleId = "BtnAdd";
            this.FileCardEmailVwRef = this;
            this.parentPopupStack = mainGrid;
            this.LblHeader = headerLabel;
            this.filterText = searchBar;
            this.collectionView = contactsView;
            this.BtnAdd = addButton;

            var resources = new ResourceDictionary();
            rootStack.Resources = resources;
            var inverseConverter = new InverseBooleanConverter();
            resources.Add("inverseConverter", inverseConverter);
            resources.Add("Enable", new Style(typeof(Label)) {
                Setters = { new Setter { Property = Label.TextColorProperty, Value = Colors.White } }
            });
            resources.Add("Disable", new Style(typeof(Label)) {
                Setters = { new Setter { Property = Label.TextColorProperty, Value = Colors.Black } }
            });
            resources.Add("Selected", new Style(typeof(StackLayout)) {
                Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromArgb("#005595") } }
            });
            resources.Add("Disselected", new Style(typeof(StackLayout)) {
                Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent } }
            });
            var contactsCellTemplate = new DataTemplate();
            contactsCellTemplate.LoadTemplate = new ContactsCellTemplateLoader {
                parentValues = new object[] { contactsCellTemplate, resources, rootStack, this },
                root = this,
            }.LoadDataTemplate;
            resources.Add("ContactsCellTemplate", contactsCellTemplate);
            resources.Add("CalcOptionalDataTemplateSelector", new CalcOptionalDataTemplateSelector { ContactsCellTemplate = contactsCellTemplate });

            this.AutomationId = "FileContactsPopup";
            this.SetValue(global::Renvetor.ELLETEC.Mobile.Core.Pages.PopupPage.AnimationProperty, new MoveAnimation {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom,
            });

            mainGrid.AutomationId = "EmailContactListPopupMainGrid";
            mainGrid.HeightRequest = 600.0;
            mainGrid.VerticalOptions = LayoutOptions.EndAndExpand;
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.1, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.9, GridUnitType.Star) });

            var headerStack = new StackLayout {
                AutomationId = "EmailContactListPopupHeaderStack",
                BackgroundColor = Colors.Transparent,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(20.0, 0.0, 0.0, 0.0),
            };
            Grid.SetRow(headerStack, 0);
            var closeButton = new Button {
                AutomationId = "EmailContactListPopupCloseButton",
                Text = "\uF00D",
                BackgroundColor = Colors.Transparent,
                FontFamily = Font("FontAwesomeSolid"),
                FontSize = 17.0,
                TextColor = (Color)Application.Current.Resources["WhiteColor"],
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            closeButton.Clicked += this.CancelButton_Clicked;
            headerStack.Children.Add(closeButton);
            mainGrid.Children.Add(headerStack);

            var innerFrame = new CustomFrame {
                AutomationId = "EmailContactListPopupInnerFrame",
                BackgroundColor = (Color)Application.Current.Resources["WhiteColor"],
                HasShadow = false,
                Padding = new Thickness(10.0),
            };
            innerFrame.SetValue(CustomFrame.CornerRadiusProperty, new CornerRadius(20.0, 20.0, 0.0, 0.0));
            Grid.SetRow(innerFrame, 1);

            var contentGrid = new Grid {
                AutomationId = "EmailContactListPopupContentGrid",
                BackgroundColor = (Color)Application.Current.Resources["WhiteColor"],
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var innerContentGrid = new Grid {
                AutomationId = "EmailContactListPopupInnerContentGrid",
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)Application.Current.Resources["WhiteBackgroundColor"],
            };
            Grid.SetRow(innerContentGrid, 0);
            innerContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            innerContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            innerContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            innerContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            headerLabel.AutomationId = "EmailContactListPopupHeaderLabel";
            Grid.SetRow(headerLabel, 0);
            headerLabel.Text = "Select Contacts from the list below";
            headerLabel.FontFamily = Font("NunitoExtraBold");
            headerLabel.FontSize = 16.0;
            headerLabel.TextColor = (Color)Application.Current.Resources["BlackColor"];
            headerLabel.VerticalOptions = LayoutOptions.Center;
            headerLabel.HorizontalOptions = LayoutOptions.Center;
            innerContentGrid.Children.Add(headerLabel);

            searchBar.AutomationId = "EmailContactListPopupSearchBar";
            searchBar.SearchButtonPressed += this.FilterText_SearchButtonPressed;
            Grid.SetRow(searchBar, 1);
            searchBar.Placeholder = "Search Contact";
            searchBar.SetBinding(SearchBar.TextProperty, new Binding("SearchText"));
            searchBar.TextChanged += this.FilterText_TextChanged;
            searchBar.Focused += this.FilterText_Focused;
            searchBar.Unfocused += this.FilterText_Unfocused;
            innerContentGrid.Children.Add(searchBar);

            var segmentStack = new StackLayout { Spacing = 0.0 };
            Grid.SetRow(segmentStack, 2);
            var segmentFrame = new Frame {
                IsClippedToBounds = true,
                CornerRadius = 8f,
                Padding = new Thickness(0.0),
                Margin = new Thickness(16.0),
                HasShadow = false,
            };
            segmentFrame.SetDynamicResource(Microsoft.Maui.Controls.Frame.BorderColorProperty, "backgroundColor");
            var segmentGrid = new Grid {
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
                RowDefinitions = { new RowDefinition(GridLength.Auto) },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            var fileContactsItem = new EmailContactSegmentItem();
            Grid.SetColumn(fileContactsItem, 0);
            Grid.SetRow(fileContactsItem, 0);
            fileContactsItem.SetBinding(EmailContactSegmentItem.IsActiveProperty, new Binding("IsFileContactSelected", BindingMode.TwoWay, source: this));
            fileContactsItem.SetValue(EmailContactSegmentItem.ContactTypeProperty, "File Contacts");
            var fileTypeTap = new TapGestureRecognizer();
            fileTypeTap.Tapped += this.FileTypeTapped;
            fileContactsItem.GestureRecognizers.Add(fileTypeTap);
            segmentGrid.Children.Add(fileContactsItem);

            var phoneContactsItem = new EmailContactSegmentItem();
            Grid.SetColumn(phoneContactsItem, 1);
            Grid.SetRow(phoneContactsItem, 0);
            phoneContactsItem.SetBinding(EmailContactSegmentItem.IsActiveProperty, new Binding("IsPhoneContactSelected", BindingMode.TwoWay, source: this));
            phoneContactsItem.SetValue(EmailContactSegmentItem.ContactTypeProperty, "Phone Contacts");
            var phoneTypeTap = new TapGestureRecognizer();
            phoneTypeTap.Tapped += this.PhoneTypeTapped;
            phoneContactsItem.GestureRecognizers.Add(phoneTypeTap);
            segmentGrid.Children.Add(phoneContactsItem);

            segmentFrame.Content = segmentGrid;
            segmentStack.Children.Add(segmentFrame);
            innerContentGrid.Children.Add(segmentStack);

            Grid.SetRow(contactsView, 3);
            contactsView.HeightRequest = 300.0;
            contactsView.AutomationId = "EmailContactListPopupCollectionView";
            contactsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("FilteredEmailList"));
            contactsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoContacts", converter: inverseConverter, source: this));
            contactsView.SelectionMode = SelectionMode.None;
            contactsView.Margin = new Thickness(16.0, 0.0, 16.0, 5.0);
            var contactItemTemplate = new DataTemplate();
            contactItemTemplate.LoadTemplate = new ContactItemTemplateLoader {
                parentValues = new object[] { contactItemTemplate, contactsView, innerContentGrid, contentGrid, innerFrame, mainGrid, rootStack, this },
                root = this,
            }.LoadDataTemplate;
            contactsView.ItemTemplate = contactItemTemplate;
            innerContentGrid.Children.Add(contactsView);

            var noContactsGrid = new Grid {
                HeightRequest = 300.0,
                Margin = new Thickness(16.0, 0.0, 16.0, 5.0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            Grid.SetRow(noContactsGrid, 3);
            noContactsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoContacts", source: this));
            noContactsGrid.BackgroundColor = (Color)Application.Current.Resources["WhiteBackgroundColor"];
            var noContactsLabel = new Label {
                Text = "No Contacts",
                FontFamily = Font("NunitoExtraBold"),
                FontSize = 16.0,
                TextColor = (Color)Application.Current.Resources["BlackColor"],
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            };
            noContactsGrid.Children.Add(noContactsLabel);
            innerContentGrid.Children.Add(noContactsGrid);
            contentGrid.Children.Add(innerContentGrid);

            addButton.AutomationId = "EmailContactListPopupAddButton";
            Grid.SetRow(addButton, 1);
            addButton.FontFamily = Font("NunitoBold");
            addButton.CornerRadius = 10;
            addButton.HeightRequest = 40.0;
            addButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            addButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("ShouldAddBtnEnable", BindingMode.TwoWay));
            addButton.VerticalOptions = LayoutOptions.EndAndExpand;
            addButton.Text = "ADD";
            addButton.SetBinding(Button.CommandProperty, new Binding("AddOptionalItemCommand"));
            addButton.SetDynamicResource(VisualElement.StyleProperty, "ButtonStyle");
            addButton.Margin = new Thickness(16.0, 0.0, 16.0, 16.0);
            addButton.SetBinding(VisualElement.BackgroundProperty, new Binding("BtnEnableBgColor"));
            contentGrid.Children.Add(addButton);

            innerFrame.Content = contentGrid;
            mainGrid.Children.Add(innerFrame);
            rootStack.Children.Add(mainGrid);
            this.Content = rootStack;
        }
    }
}
