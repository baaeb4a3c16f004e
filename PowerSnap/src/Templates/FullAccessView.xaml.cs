/*
 * Builds in code a two-row layout: a top message shown when full access is unavailable, and a
 * pull-to-refresh list of teams whose Android or iOS variant is picked per platform; iOS also
 * subscribes to a scroll-to-top message.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using PowerSnap.ViewModels;
using Renvetor.ELLETEC.Mobile.Core.Helpers;

namespace PowerSnap.Templates;



public partial class FullAccessView : ContentView
{
    private ContentView fullaccessView;

    public FullAccessView()
    {
        InitializeComponent();

        

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            WeakReferenceMessenger.Default.Register<TeamsScreenViewModel, string>(this, "OnScrollToTopFullLevel", (r, m) =>
            {
                ThreadingHelpers.InvokeOnMainThread(() =>
                {
                    
                });
            });
            
        }
    }

    /// <summary>
    /// Bindings resolve against the inherited BindingContext, and the name scope registration lets
    /// the iOS views be found by name.
    /// </summary>
    private void InitializeComponent()
    {
        var messageLabel = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            TextColor = Colors.Black,
            FontSize = 16d
        };
        Grid.SetColumn(messageLabel, 0);
        messageLabel.SetBinding(Label.TextProperty, "IsFullAccessNotAvailableMessage");

        var messageGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star) },
            Padding = new Thickness(0d, 100d, 0d, 0d),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        Grid.SetRow(messageGrid, 0);
        messageGrid.SetBinding(VisualElement.IsVisibleProperty, "IsFullAccessNotAvailable");
        messageGrid.Children.Add(messageLabel);

        var androidCollectionView = new CollectionView
        {
            BackgroundColor = Colors.Transparent,
            ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset,
            VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5d },
            ItemTemplate = new DataTemplate(LoadAndroidItemTemplate)
        };
        Grid.SetRow(androidCollectionView, 1);
        androidCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "TeamsFullAccessFilteredList");

        var androidRefreshView = new RefreshView
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            RefreshColor = Colors.Teal,
            Padding = new Thickness(1d, 1d, 0d, 0d),
            IsClippedToBounds = true,
            Content = androidCollectionView
        };
        Grid.SetRow(androidRefreshView, 1);
        androidRefreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        androidRefreshView.SetBinding(RefreshView.CommandProperty, "RefreshCollectionCommand");

        var collectionViewiOS = new CollectionView
        {
            BackgroundColor = Colors.Transparent,
            ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset,
            VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5d },
            ItemTemplate = new DataTemplate(LoadIosItemTemplate)
        };
        Grid.SetRow(collectionViewiOS, 1);
        collectionViewiOS.SetBinding(ItemsView.ItemsSourceProperty, "TeamsFullAccessFilteredList");

        var iosStackLayout = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        iosStackLayout.Children.Add(collectionViewiOS);

        var teamsRefreshView = new RefreshView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            RefreshColor = Colors.Teal,
            IsClippedToBounds = true,
            Content = iosStackLayout
        };
        Grid.SetRow(teamsRefreshView, 1);
        teamsRefreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        teamsRefreshView.SetBinding(RefreshView.CommandProperty, "RefreshCollectionCommand");

        var platformContent = new OnPlatform<View>
        {
            Platforms =
            {
                new On { Platform = new List<string> { "Android" }, Value = androidRefreshView },
                new On { Platform = new List<string> { "iOS" }, Value = teamsRefreshView }
            }
        };
        View platformView = platformContent;

        var rootGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        rootGrid.Children.Add(messageGrid);
        rootGrid.Children.Add(platformView);

        INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("fullaccessView", this);
        StyleId ??= "fullaccessView";
        nameScope.RegisterName("TeamsRefreshView", teamsRefreshView);
        teamsRefreshView.StyleId ??= "TeamsRefreshView";
        nameScope.RegisterName("CollectionViewiOS", collectionViewiOS);
        collectionViewiOS.StyleId ??= "CollectionViewiOS";
        fullaccessView = this;

        Content = rootGrid;
    }
}
