/*
 * Runs a two-part toggle: a sliding image behind two buttons marks the chosen side, and the chosen
 * side's label turns white while the other turns black. A side is chosen by tapping a button or by
 * binding IsLeftTab or IsRightTab. Taps also run the matching DashBoardPageViewModel command, but
 * only when AppDisplayViewName names the dashboard view and ParentContext holds that view model.
 * SetTabImages picks the left and right image pair from the "ColorScheme" application resource,
 * and the constructor calls it before any side is shown. _moreTooltipModel is shared state:
 * SetRightTab or GetScreenCoordinates fills it, and SetTabImages writes it back to the app cache.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using PowerSnap.ViewModels;
using PowerSnap.Views;
using Renvetor.ElneLia.Mobile.Core.Enums;
using Renvetor.ElneLia.Mobile.Models;
using Rectangle = System.Drawing.Rectangle;

namespace PowerSnap.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CustomSegmentControl : ContentView
{

    /// <summary>
    /// Holds the view model that taps forward to; SetLeftTab and RightButton_Clicked only use it
    /// when it is a DashBoardPageViewModel.
    /// </summary>
    public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(nameof(ParentContext),
        typeof(object), typeof(CustomSegmentControl),
        defaultValue: null,
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnParentContextPropertyChanged);

    /// <summary>
    /// Parent context
    /// </summary>
    public object ParentContext
    {
        get => GetValue(ParentContextProperty);
        set
        {
            // The Equals guard skips both SetValue and the extra PropertyChanged when the value is
            // unchanged.
            if (Equals(ParentContext, value))
                return;
            SetValue(ParentContextProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Records which side was last chosen; it is written on every path that changes the chosen
    /// side.
    /// </summary>
    private bool _isRightSegementClicked;

    /// <summary>
    /// Filled by SetTabImages from a string through ImageSource's implicit conversion; stays null
    /// while the colour scheme matches none of its cases.
    /// </summary>
    private Microsoft.Maui.Controls.ImageSource _tabLeftImage;

    private Microsoft.Maui.Controls.ImageSource _tabRightImage;

    private Rectangle _rect;

    /// <summary>
    /// Tooltip model waiting to be saved; SetTabImages only writes it to the app cache when it is
    /// not null.
    /// </summary>
    private ToolTipModel _moreTooltipModel;

    private string _appDisplayViewName;
    public string AppDisplayViewName
    {
        get => _appDisplayViewName;
        set
        {
            if (string.Equals(_appDisplayViewName, value, StringComparison.Ordinal))
                return;
            _appDisplayViewName = value;
            OnPropertyChanged();
        }
    }
    /// <summary>
    /// Nullable because the main page size is read through null-conditional access, so it stays
    /// null when there is no main page.
    /// </summary>
    private double? _width = 0;
    private double? _height = 0;

    public CustomSegmentControl()
    {
        InitializeComponent();
        try
        {
            Task.Delay(5000);
            // The default argument selects the left side, so the control starts with the left
            // image, a white left label and a black right label.
            SetTabImages();
            QuotesButton.TextColor = Colors.White;
            FilesButton.TextColor = Colors.Black;

            // Main page size at construction time; OnSizeAllocated returns early when a new size
            // matches either of these.
            _width = Application.Current?.MainPage?.Width;
            _height = Application.Current?.MainPage?.Height;
            Rect = new Rectangle();
        }
        catch (Exception e)
        {
        }
    }

    private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        try
        {
            if (newValue != oldValue && newValue != null)
            {
                // By the time this callback runs, the stored value already equals newValue, so the
                // setter's Equals guard returns at once and this does not recurse.
                if(bindable is CustomSegmentControl priceSegment)
                    priceSegment.ParentContext = newValue;
            }
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// Created with no default value, so LeftButtonText reads as null until it is set.
    /// </summary>
    public static readonly BindableProperty LeftButtonTextValueProperty = BindableProperty.Create(
        propertyName: nameof(LeftButtonText),
        returnType: typeof(string),
        declaringType: typeof(CustomSegmentControl));

    public string LeftButtonText
    {
        get => (string)GetValue(LeftButtonTextValueProperty);
        set
        {
            if (string.Equals(LeftButtonText, value, StringComparison.Ordinal))
                return;
            SetValue(LeftButtonTextValueProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty RightButtonTextValueProperty = BindableProperty.Create(
        propertyName: nameof(RightButtonText),
        returnType: typeof(string),
        declaringType: typeof(CustomSegmentControl));

    public string RightButtonText
    {
        get => (string)GetValue(RightButtonTextValueProperty);
        set
        {
            if (string.Equals(RightButtonText, value, StringComparison.Ordinal))
                return;
            SetValue(RightButtonTextValueProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty BackgroundImageNameProperty = BindableProperty.Create(
        propertyName: nameof(BackgroundImageName),
        returnType: typeof(string),
        declaringType: typeof(CustomSegmentControl));

    public string BackgroundImageName
    {
        get => (string)GetValue(BackgroundImageNameProperty);
        set
        {
            if (string.Equals(BackgroundImageName, value ,StringComparison.Ordinal))
                return;
            SetValue(BackgroundImageNameProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Called whenever IsRightTab changes, so setting it to false also moves the control back to
    /// the left side. The image slides by half the frame width over 100 ms; for example, a 300-wide
    /// frame moves the image to x = 150.
    /// </summary>
    private void SetRightTab(bool isRightTab)
    {
        try
        {
            if (isRightTab)
            {
                _isRightSegementClicked = true;
                segImage.TranslateTo(SegFrame.Width / 2, 0, 100);
                segImage.Source = _tabRightImage;
                QuotesButton.TextColor = Colors.Black;
                FilesButton.TextColor = Colors.White;
                // Keeps the app cache's tooltip model so a later SetTabImages call saves it back.
                _moreTooltipModel = App.Services.AppCache.State.MoreMenuToolTipModel;
            }
            else
            {
                _isRightSegementClicked = false;
                // Moving to SegFrame.X puts the image at the frame's own offset, which is 0 when
                // the frame sits at its parent's origin.
                segImage.TranslateTo(SegFrame.X, 0, 100);
                segImage.Source = _tabLeftImage;
                QuotesButton.TextColor = Colors.White;
                FilesButton.TextColor = Colors.Black;
            }
        }
        catch (Exception e)
        {
        }
    }

    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        propertyName: nameof(Command),
        returnType: typeof(ICommand),
        declaringType: typeof(Button));

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set
        {
            if (Equals(Command, value))
                return;
            SetValue(CommandProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
        propertyName: nameof(CommandParameter),
        returnType: typeof(object),
        declaringType: typeof(Button));

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set
        {
            if (Equals(CommandParameter, value))
                return;
            SetValue(CommandParameterProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Only a change to true does anything: it reloads the scheme images and resets to the left
    /// side with no animation. Setting IsLeftTab to false leaves the control as it is.
    /// </summary>
    public static readonly BindableProperty IsLeftTabProperty = BindableProperty.Create(
    propertyName: nameof(IsLeftTab),
    returnType: typeof(bool),
    declaringType: typeof(CustomSegmentControl),
    defaultValue: false,
    defaultBindingMode: BindingMode.OneWay,
    propertyChanged: (bindable, oldVal, newVal) =>
    {
        if (newVal != null && (bool)newVal == true)
        {
            var myCS = (CustomSegmentControl)bindable;
                myCS.SetTabImages((bool)newVal);
        }
    });

    public bool IsLeftTab
    {
        get => (bool)GetValue(IsLeftTabProperty);
        set
        {
            if (IsLeftTab == value)
                return;
            SetValue(IsLeftTabProperty, value);
            OnPropertyChanged();
        }
    }


    /// <summary>
    /// Any change calls SetRightTab: true selects the right side and false selects the left, both
    /// animated.
    /// </summary>
    public static readonly BindableProperty IsRightTabProperty = BindableProperty.Create(
        propertyName: nameof(IsRightTab),
        returnType: typeof(bool),
        declaringType: typeof(CustomSegmentControl),
        defaultValue: false,
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: (bindable, oldVal, newVal) =>
        {
            if (newVal != null)
            {
                var myCS = (CustomSegmentControl)bindable;
                    myCS.SetRightTab((bool)newVal);
            }
        });

    public bool IsRightTab
    {
        get => (bool)GetValue(IsRightTabProperty);
        set
        {
            if (IsRightTab == value)
                return;
            SetValue(IsRightTabProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Rectangle is a value type, so the guard compares position and size rather than references.
    /// </summary>
    public Rectangle Rect
    {
        get => _rect;
        set
        {
            if (_rect == value)
                return;
            _rect = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Awaits SetLeftTab, which finishes synchronously and returns a completed task.
    /// </summary>
    private async void LeftButton_Clicked(object sender, EventArgs e)
    {
        await this.SetLeftTab();
    }

    /// <summary>
    /// Same visual change as choosing the left side through IsRightTab, but the slide takes 200 ms
    /// instead of 100.
    /// </summary>
    private Task SetLeftTab()
    {
        try
        {
            _isRightSegementClicked = false;
            segImage.TranslateTo(SegFrame.X, 0, 200);
            segImage.Source = _tabLeftImage;
            QuotesButton.TextColor = Colors.White;
            FilesButton.TextColor = Colors.Black;
            // The name must match the enum member's ToString() text exactly. In any other view the
            // tap changes only the visuals and runs no command.
            if (AppDisplayViewName.Equals(AppViewName.DashBoardView.ToString()))
            {
                if (ParentContext is DashBoardPageViewModel myView)
                    myView.LeftButtonClickCommand?.Execute();
            }
        }
        catch (Exception e)
        {
        }

        return Task.CompletedTask;
    }

    private void RightButton_Clicked(object sender, EventArgs e)
    {
        try
        {
            _isRightSegementClicked = true;
            segImage.TranslateTo(SegFrame.Width / 2, 0, 200);
            segImage.Source = _tabRightImage;
            QuotesButton.TextColor = Colors.Black;
            FilesButton.TextColor = Colors.White;

            // Mirrors the left-button check, so the right command runs only on the dashboard view
            // with a dashboard view model as ParentContext.
            if (AppDisplayViewName.Equals(AppViewName.DashBoardView.ToString()))
            {
                if (ParentContext is DashBoardPageViewModel myView)
                    myView.RightButtonClickCommand?.Execute();
            }
        }
        catch (Exception exception)
        {
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        // The base call runs first, so normal layout happens even on the early-return path.
        base.OnSizeAllocated(width, height);
        try
        {
            GC.Collect();
            if (width < 0 || width == _width || height == _height)
                return;
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// Adds the X and Y of the view and of each VisualElement ancestor up to, but not including,
    /// the DashBoardPage, giving a position relative to that page. For example, a view at (10, 5)
    /// inside a layout at (20, 100) returns (30, 105). The width and height returned are the
    /// arguments passed in, not the view's own size.
    /// </summary>
    public Rectangle GetScreenCoordinates(VisualElement view, double width, double height)
    {
        try
        {
            var absoluteX = view.X;
            var absoluteY = view.Y;
            var parent = view.Parent as VisualElement;
            // The walk also stops when an ancestor is not a VisualElement; parent is then null,
            // and no tooltip model is created.
            while (parent is not null && !(parent is DashBoardPage))
            {
                absoluteX += parent.X;
                absoluteY += parent.Y;
                parent = parent.Parent as VisualElement;
            }
            if (parent is DashBoardPage myPage)
            {
                var myRect = new Rectangle(0, 0, (int)myPage.Width, (int)myPage.Height);
                // Gives the cached tooltip model a rectangle that covers the whole page;
                // SetTabImages persists it later.
                _moreTooltipModel = new ToolTipModel { Rect = myRect };
            }
            // The int casts drop the fractional part, so 30.7 becomes 30.
            return new Rectangle((int)absoluteX, (int)absoluteY, (int)width, (int)height);
        }
        catch (Exception e)
        {
        }

        return new Rectangle();
    }

    private void SetTabImages(bool isLeft = true)
    {
        try
        {
            var colorScheme = Application.Current.Resources["ColorScheme"];
            // The as string cast gives null for a non-string resource, so no case matches and the
            // existing image pair is kept.
            switch (colorScheme as string)
            {
                case "Blue":
                    _tabLeftImage = "tableft_blue";
                    _tabRightImage = "tabright_blue";
                    break;
                case "Green":
                    _tabLeftImage = "tableft_green";
                    _tabRightImage = "tabright_green";
                    break;
                case "Black":
                    _tabLeftImage = "tableft_black";
                    _tabRightImage = "tabright_black";
                    break;
            }

            if (isLeft)
            {
                // Fill stretches the image across the whole segment area, whatever its aspect
                // ratio.
                segImage.Aspect = Aspect.Fill;
                segImage.Source = _tabLeftImage;
                QuotesButton.TextColor = Colors.White;
                FilesButton.TextColor = Colors.Black;
            }
            else
            {
                segImage.Aspect = Aspect.Fill;
                segImage.Source = _tabRightImage;
                QuotesButton.TextColor = Colors.Black;
                FilesButton.TextColor = Colors.White;
            }

            // Only a model set earlier by SetRightTab or GetScreenCoordinates is written back to
            // the app cache and saved.
            if (_moreTooltipModel is not null)
            {
                App.Services.AppCache.State.MoreMenuToolTipModel = _moreTooltipModel;
                App.Services.AppCache.Save();
            }
        }
        catch (Exception e)
        {
        }

    }

}
