/*
 * Builds a file-level list in code: a message row shown while IsFileLevelNotAvailable is true, and
 * a pull-to-refresh list bound to TeamsFileLevelFilteredList, set up differently for Android and
 * iOS.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.Internals;
using PowerSnap.ViewModels;
using System.Diagnostics;

namespace PowerSnap.Templates;

public partial class FileLevelView : ContentView
{
    private ContentView filelevelView;
    private CollectionView listView;

    public FileLevelView()
	{
		InitializeComponent();

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            // On iOS only, a message with token OnScrollToTopFileLevel is handled by writing a
            // debug line.
            WeakReferenceMessenger.Default.Register<TeamsScreenViewModel, string>(this, "OnScrollToTopFileLevel", delegate (object r, TeamsScreenViewModel m) {
            Debug.WriteLine("Scroll to top");
        });

        }
    }

    private void InitializeComponent()
    {
        var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);

        var rootGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star))
        };

        // Message shown when no file level data is available
        var messageGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star)),
            Padding = new Thickness(0, 100, 0, 0),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetRow(messageGrid, 0);
        messageGrid.SetBinding(VisualElement.IsVisibleProperty, "IsFileLevelNotAvailable");

        var messageSpan = new Span { FontSize = 16 };
        messageSpan.SetBinding(Span.TextProperty, "IsFileLevelNotAvailableMessage");
        messageSpan.SetDynamicResource(Span.TextColorProperty, "TextDefaultColor");

        var messageFormattedText = new FormattedString();
        messageFormattedText.Spans.Add(messageSpan);

        var messageLabel = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            FormattedText = messageFormattedText
        };
        Grid.SetColumn(messageLabel, 0);

        messageGrid.Children.Add(messageLabel);
        rootGrid.Children.Add(messageGrid);

        // Android
        var androidRefreshView = new RefreshView
        {
            Padding = new Thickness(1, 1, 0, 0)
        };
        Grid.SetRow(androidRefreshView, 1);
        androidRefreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        androidRefreshView.SetBinding(RefreshView.CommandProperty, "RefreshCollectionCommand");

        var androidCollectionView = new CollectionView
        {
            ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset,
            VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5 },
            ItemTemplate = new DataTemplate(CreateAndroidFileLevelItem)
        };
        Grid.SetRow(androidCollectionView, 1);
        androidCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "TeamsFileLevelFilteredList");
        androidRefreshView.Content = androidCollectionView;

        // iOS
        var iosRefreshView = new RefreshView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            RefreshColor = Colors.Teal,
            IsClippedToBounds = true
        };
        Grid.SetRow(iosRefreshView, 1);
        iosRefreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        iosRefreshView.SetBinding(RefreshView.CommandProperty, "RefreshCollectionCommand");

        var iosCollectionView = new CollectionView
        {
            ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset,
            VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5 },
            ItemTemplate = new DataTemplate(CreateiOSFileLevelItem)
        };
        Grid.SetRow(iosCollectionView, 1);
        iosCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "TeamsFileLevelFilteredList");

        var iosStackLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
        iosStackLayout.Children.Add(iosCollectionView);
        iosRefreshView.Content = iosStackLayout;

        var platformView = new OnPlatform<View>();
        platformView.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidRefreshView });
        platformView.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosRefreshView });
        rootGrid.Children.Add((View)platformView);

        nameScope.RegisterName("filelevelView", this);
        nameScope.RegisterName("listView", androidCollectionView);
        nameScope.RegisterName("TeamsRefreshView", iosRefreshView);
        nameScope.RegisterName("CollectionViewiOS", iosCollectionView);

        filelevelView = this;
        listView = androidCollectionView;

        Content = rootGrid;
    }
}
