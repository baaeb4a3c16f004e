/*
 * Code-behind for the dashboard page. On appearing, it plays a splash animation once, puts the
 * floating action button back on its cached side, picks a quotes tab image from the app's
 * ColorScheme resource and sets column widths by calculator visibility. On each size allocation it
 * measures screen rectangles for the start-order and segment controls, stores them as tooltip
 * models in the app cache, and on Android shows tooltips after a later size change. Messenger
 * handlers registered there move the iOS drop zone margins and fade the floating button. Drag-drop
 * and list scrolling move or fade the button and record its side and scroll state.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using PowerSnap.Controls;
using PowerSnap.Helpers;
using PowerSnap.Infrastructure;
using PowerSnap.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Enums;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using MoreLinq;

namespace PowerSnap.Views;

public partial class DashBoardPage : BaseContentPage
{
    /// <summary>
    /// Cast from BindingContext in the constructor; it stays null if InitializeComponent or the
    /// cast throws, and later handlers then fail into their catch blocks.
    /// </summary>
    private readonly DashBoardPageViewModel _vm;
    /// <summary>
    /// Image resource name for the quotes tab. It is set only for the Blue, Green and Black
    /// schemes; any other scheme leaves the previous value, which starts as null.
    /// </summary>
    private string _quotesTabColorScheme;
    /// <summary>
    /// Last width and height seen by OnSizeAllocated, compared so that only real size changes
    /// advance the Android tooltip counter. Both start at 0.
    /// </summary>
    private double _width;
    private double _height;

    /// <summary>
    /// Reused in OnSizeAllocated for two separate tooltip models: first the start-order one, then
    /// the file one.
    /// </summary>
    private ToolTipModel _model;
    private System.Drawing.Rectangle _startorderrect;
    private System.Drawing.Rectangle _tooltipRect;
    private System.Drawing.Rectangle _dashboardStack;
    /// <summary>
    /// Counts changed Android size allocations. Tooltips fire when a change arrives with the
    /// counter at 1, so the first change only increments it.
    /// </summary>
    private int counter;

    public DashBoardPage()
    {
        try
        {
            InitializeComponent();

            // The tab bar stays hidden until the splash sequence in OnAppearing turns it back on.
            Shell.SetTabBarIsVisible(this, false);
            _vm = (DashBoardPageViewModel)BindingContext;
        }
        catch (Exception ex)
        {
            ViewModelBase.AppLogger.LogException(ex);
        }
    }

    protected override async void OnAppearing()
    {
        try
        {
            base.OnAppearing();

            _vm.IsFloatingButtonVisible = true;
            FloatingButtonFrame.Opacity = 1;

            // An empty cached position defaults to "Right". For "Left", passing DropZoneRight
            // moves the button from the right zone into the left zone, the same path a drag uses.
            if (string.IsNullOrEmpty(_vm._services.AppCache.State.FloatingButtonPosition))
                _vm._services.AppCache.State.FloatingButtonPosition = "Right";
            else if (_vm._services.AppCache.State.FloatingButtonPosition == "Left")
                DropFloatingButton(DropZoneRight, FloatingButtonFrame);

            // The splash runs only while DashBoardViewIsVisible is false, and the flag is set true
            // once it ends, so later appearances skip it.
            if (!_vm.DashBoardViewIsVisible)
            {
                DashboardPageMainStack.BackgroundColor = Color.FromArgb("#00467E");
                SetLayoutBounds();
                AnimationHolder.IsVisible = true;
                Shell.SetTabBarIsVisible(this, false);

                // The fades are not awaited, so image and text animate together. The 1500 ms delay
                // covers the 500 ms fade-in plus a hold.
                image.FadeTo(1, 500);
                text.FadeTo(1, 500);
                await Task.Delay(1500);
                
                image.FadeTo(0, 1000);
                text.FadeTo(0, 1000);
                image.TranslateTo(0, 500, 600);
                text.TranslateTo(0, -500, 600);
                await Task.Delay(600);  // Await until all animations are completed.

                Shell.SetTabBarIsVisible(this, true);
                
                AnimationHolder.IsVisible = false;
                // Zero height stops the hidden holder from taking layout space.
                AnimationHolder.HeightRequest = 0;
                _vm.DashBoardViewIsVisible = true;

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    this.DashBoardView.Padding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                // Returning to an already shown dashboard uses a bottom drop-zone margin of 10 on
                // iOS.
                SetIOSMargin(10);
            }

            // On iOS, arriving from the company list page leaves 50 units of bottom space under
            // the files grid.
            if (_vm.RouteOutStr == "companylistpage" && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                filesGrid.Margin = new Thickness(0, 0, 0, 50);
            }
            else
            {
                filesGrid.Margin = new Thickness(0, 0, 0, 0);
            }

            if (App.CompanyChangeViaProfile)
            {
                _vm.ResetTabs();
            }
            
            _vm.UpdateBadgecount();
            var colorScheme = Application.Current.Resources["ColorScheme"];

            switch (colorScheme as string)
            {
                case "Blue":
                    _quotesTabColorScheme = "QuotesTab_Blue";
                    break;
                case "Green":
                    _quotesTabColorScheme = "QuotesTab_Green";
                    break;
                case "Black":
                    _quotesTabColorScheme = "QuotesTab_Black";
                    break;
            }
            
            // With the calculator shown, the open-order and calculator columns split the star
            // space equally and the dashboard sizes to content. Otherwise the dashboard takes all
            // of the star space.
            if (_vm.IsCalculatorVisible)
            {
                dashboardColumn.Width = GridLength.Auto;
                openOrderColumn.Width = new GridLength(1, GridUnitType.Star);
                calcColumn.Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                dashboardColumn.Width = new GridLength(1, GridUnitType.Star);
                openOrderColumn.Width = GridLength.Auto;
                calcColumn.Width = GridLength.Auto;
            }

            TabImage.Source = _quotesTabColorScheme;
            // The tab image is shown only when the view model's tabs are not visible.
            TabImage.IsVisible = false;

            if (!_vm.IsTabVisible)
                TabImage.IsVisible = true;

            // Setting false before true gives the property a false-to-true change whatever its
            // prior value was.
            _vm.IsStartOrderVisible = false;
            _vm.IsStartOrderVisible = true;
            // On iOS the tooltips are shown here; on Android they are shown from OnSizeAllocated.
            // The calculator width is 0 while the overlay is hidden.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                _vm._services.AppCache.State.StartOrderToolTipModel.CalculatorWidth = CustomCalcOverlay.IsVisible ? CustomCalcOverlay.Width : 0;

                await _vm.FileToolTip();
                await _vm.StartOrderToolTip();
                await _vm.MoreMenuToolTip();

                // After a launch from a killed state, this clears the notification navigation flag
                // and opens the files tab once.
                if (App.OnAppKilled)
                {
                    App.NotificationNavigation = false;
                    await _vm.FilesTabTapped();
                    App.OnAppKilled = false;
                }
            }

            // Restores white after the blue splash background.
            DashboardPageMainStack.BackgroundColor = Colors.White;

        }
        catch (Exception ex)
        {
            ViewModelBase.AppLogger.LogException(ex);
        }
    }

    protected async override void OnSizeAllocated(double width, double height)
    {
        try
        {
            base.OnSizeAllocated(width, height);

            // Screen rectangles are recomputed and saved on every allocation, even when the size
            // is unchanged.
            _dashboardStack = PowerSnap.Controls.CustomStartOrder.GetScreenCoordinates(DashboardPageMainStack, DashboardPageMainStack.Width, DashboardPageMainStack.Height);
            _startorderrect = PowerSnap.Controls.CustomStartOrder.GetScreenCoordinates(StartOrder, StartOrder.Width, StartOrder.Height);

            _model = new ToolTipModel
            {
                Rect = _startorderrect,
                CalculatorWidth = CustomCalcOverlay.IsVisible ? CustomCalcOverlay.Width : 0,
            };
            AppStorageHelper.SaveStartOrderPosition(_vm._services, _model);

            _tooltipRect = SegmentControl.GetScreenCoordinates(SegmentControl, SegmentControl.Width, SegmentControl.Height);

            // A new model replaces the start-order one, so the cached file tooltip model holds
            // only the segment control's rectangle.
            _model = new ToolTipModel
            {
                Rect = _tooltipRect,
            };
            _vm._services.AppCache.State.FileToolTipModel = _model;

            if (_width != width || _height != height)
            {
                _width = width;
                _height = height;

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    if (counter == 1 && Shell.Current.CurrentPage.Navigation.NavigationStack.Count == 1) // Placed here to give enough time (~50 ms) to get valid values from OnSizeAllocated
                                                                                                        // to know widths of calculator and button
                    {
                        await _vm.FileToolTip();
                        await _vm.StartOrderToolTip();
                        await _vm.MoreMenuToolTip();

                        counter = 0;
                    }
                    else
                    {
                        counter++;
                    }
                }
            }

            // Resets the iOS drop zone bottom margins to 60 on every allocation.
            SetIOSMargin(60);
            // The IsRegistered guard stops repeated allocations from registering the same
            // recipient and token twice, which the messenger rejects. The message carries the
            // bottom margin as text, for example "60".
            if (DeviceInfo.Platform == DevicePlatform.iOS && !WeakReferenceMessenger.Default.IsRegistered<string, string>("", "SetiOSButtonPosition"))
            {
                WeakReferenceMessenger.Default.Register<string, string>("", "SetiOSButtonPosition", (sender, arg) =>
                {
                    var val = double.Parse(arg);
                    SetIOSMargin(val);
                });
            }
            if (!WeakReferenceMessenger.Default.IsRegistered<Enum, string>("", "ShowOrHideActionButton"))
            {
                WeakReferenceMessenger.Default.Register<Enum, string>("", "ShowOrHideActionButton", async (sender, arg) =>
                {
                    // The files screen hides the button only on iOS after its list was scrolled.
                    // Every other feature value uses the quotes list flag.
                    if (arg is CompanyFeature && (CompanyFeature)arg is CompanyFeature.FilesScreen)
                    {
                        if (App.FilesListScrolled && DeviceInfo.Platform == DevicePlatform.iOS)
                            await HideFloatButton();
                        else
                            await ShowFloatButton();
                    }
                    else
                    {
                        if (App.QuotesListScrolled)
                            await HideFloatButton(QuotesCollectionView);
                        else
                            await ShowFloatButton(QuotesCollectionView);
                    }
                });
            }
        }
        catch (Exception ex)
        {
            ViewModelBase.AppLogger.LogException(ex);
        }
    }

    protected override void OnDisappearing()
    {
        // Moves the splash image and text back from their offsets so that a later splash starts
        // from the original positions.
        image.TranslateTo(0, 0, 600);
        text.TranslateTo(0, 0, 600);
        base.OnDisappearing();
    }

    void SetLayoutBounds()
    {
        // The bounds depend on IsFirstSplash and on phone or tablet idiom.
        if (!_vm.IsFirstSplash)
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                _vm.TextAbsoulteLayoutBounds = new Rect(0.5, 1.0, 0.8, 530);
                _vm.CompanyImageAbsoulteLayoutBounds = new Rect(0.5, 0.5, 150, 200);
                _vm.ImageAbsoulteLayoutBounds = new Rect(0.5, 1.0, 150, 400);
            }
            else // tablet
            {
                _vm.TextAbsoulteLayoutBounds = new Rect(0.5, 1.0, 0.8, 750);
                _vm.CompanyImageAbsoulteLayoutBounds = new Rect(0.5, 0.5, 150, 800);
                _vm.ImageAbsoulteLayoutBounds = new Rect(0.5, 0.75, 0, 0);
            }
        }
        else
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                _vm.TextAbsoulteLayoutBounds = new Rect(0.5, 0.7, 0.8, 200);
                _vm.CompanyImageAbsoulteLayoutBounds = new Rect(0.5, 0.5, 150, 200);
                // The image height is half the measured stack height, for example 800 gives 400.
                // Before OnSizeAllocated has measured the stack, the rectangle is empty and the
                // height is 0.
                _vm.ImageAbsoulteLayoutBounds = new Rect(0.5, 1.0, 150, _dashboardStack.Height/2);
            }
            else // tablet
            {
                _vm.TextAbsoulteLayoutBounds = new Rect(0.5, 0.7, 0.8, 200);
                _vm.CompanyImageAbsoulteLayoutBounds = new Rect(0.5, 0.5, 150, 800);
                _vm.ImageAbsoulteLayoutBounds = new Rect(0.5, 1.0, 0, _dashboardStack.Height/2);
            }
        }
    }

    void SetIOSMargin(double bottom)
    {
        // Does nothing off iOS. The left zone keeps a 30-unit left inset and the right zone a
        // 30-unit right inset, both with the same bottom margin.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            this.DropZoneLeft.Margin = new Thickness(30, 0, 0, bottom);
            this.DropZoneRight.Margin = new Thickness(0, 0, 30, bottom);
        }
    }

    private void DropGestureRecognizer_Drop(object sender, DropEventArgs e)
    {
        Point? point = e.GetPosition(null);
        // Dividing pixel width by density gives device-independent units, for example 1080 / 2.75
        // ≈ 392.7, with a midpoint near 196.4.
        var width = DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density;

        // The argument names the zone the button leaves: a drop on the right half passes
        // DropZoneLeft, which moves the button right.
        if (point.Value.X > width / 2)
        {
            DropFloatingButton(DropZoneLeft, FloatingButtonFrame);
        }
        else
        {
            DropFloatingButton(DropZoneRight, FloatingButtonFrame);
        }
    }

    private void DropFloatingButton(StackLayout dropZone, Frame floatBtn)
    {
        // The Parent checks skip the move when the button already sits in the target zone, so the
        // saved side is written only on an actual move.
        if (dropZone == DropZoneRight && floatBtn.Parent != DropZoneLeft)
        {
            DropZoneRight.Remove(floatBtn);
            DropZoneLeft.Children.Add(floatBtn);
            _vm.SaveFloatingLocation("Left");
        }
        else if (dropZone == DropZoneLeft && floatBtn.Parent != DropZoneRight)
        {
            DropZoneLeft.Remove(floatBtn);
            DropZoneRight.Children.Add(floatBtn);
            _vm.SaveFloatingLocation("Right");
        }
    }

    private async void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        CollectionView collection = sender as CollectionView;
        // Any first visible index above 0 hides the button. Scrolling back to the first item shows
        // it again.
        if (e.FirstVisibleItemIndex > 0)
            await HideFloatButton(collection);
        else
            await ShowFloatButton(collection);
    }

    private async Task HideFloatButton(CollectionView collection= null)
    {
        // Fades out over 500 ms and then waits another 500 ms before clearing the visibility flag.
        await FloatingButtonFrame.FadeTo(0, 500);
        await Task.Delay(500);
        _vm.IsFloatingButtonVisible = false;

        // A null collection, as used by the files-screen message, counts as the files list.
        if (collection == QuotesCollectionView)
            App.QuotesListScrolled = true;
        else
            App.FilesListScrolled = true;
    }

    private async Task ShowFloatButton(CollectionView collection = null)
    {
        // Starting from opacity 0 makes every show run the full 500 ms fade-in, even when the
        // button is already visible.
        this.FloatingButtonFrame.Opacity = 0;
        await FloatingButtonFrame.FadeTo(1, 500);
        _vm.IsFloatingButtonVisible = true;
        
        if(collection == QuotesCollectionView)
            App.QuotesListScrolled = false;
        else
            App.FilesListScrolled = false;
    }
}
