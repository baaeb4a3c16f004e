/*
 * Builds a tooltip overlay that places a highlight box and a first text row beside a target
 * rectangle given in a ToolTipModel. The constructor sizes the box from the target, sets margins
 * and frame width by device idiom, platform and company feature, then computes layout rectangles
 * that the view binds to through itself as BindingContext. On tablets, OnSizeAllocated replaces
 * the first row's rectangle with a fixed-width one. A tap on the backdrop is forwarded to
 * CancelButtonEventHandler.
 */
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StartOrderToolTipView
{
    #region Fields

    /// <summary>
    /// Backing fields for the rectangle properties; their setters raise PropertyChanged so bound
    /// layout bounds update.
    /// </summary>
    private Rectangle _toolTipRectangle;
    private Rectangle _rowOneRect;
    private Rectangle _rowTwoColumnOneRect;
    private Rectangle _rowTwoColumnThreeRect;
    private Rectangle _rowThreeRect;

    #endregion

    #region Constructors

    public StartOrderToolTipView(string companyfeature, object toolTipData, double statusBarHeight = default)
    {
        InitializeComponent();
        // toolTipData must be a ToolTipModel; any other object makes this null and the following
        // lines throw.
        var tooltipNewData = toolTipData as ToolTipModel;

        BackgroundColor = Color.FromArgb("#80000000");
        StatusBarHeight = statusBarHeight;
        toolTip.BackgroundClicked += CancelButton_Clicked;
        // Binding to itself lets the XAML read ToolTipRectangle and the row rectangles directly.
        this.BindingContext = this;
        boxView.HeightRequest = tooltipNewData.Rect.Height;
        boxView.WidthRequest = tooltipNewData.Rect.Width;
        if (DeviceInfo.Idiom == DeviceIdiom.Phone)
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // The right margin grows with CalculatorWidth; Android phones use a larger top
                // offset (85) than other phones and tablets (60).
                tooltipAbsoluteLayout.Margin = new Thickness(0, 85, 15 + tooltipNewData.CalculatorWidth, 0);
                // The Newco feature widens the frame by 140 on both phone platforms.
                if (companyfeature == CompanyFeature.Newco.ToString())
                    frame.WidthRequest = tooltipNewData.CalculatorWidth + 140;
                else
                    frame.WidthRequest = tooltipNewData.CalculatorWidth + 15;
            }
            else
            {
                tooltipAbsoluteLayout.Margin = new Thickness(0, 60, 12 + tooltipNewData.CalculatorWidth, 0);
                if (companyfeature == CompanyFeature.Newco.ToString())
                    frame.WidthRequest = tooltipNewData.CalculatorWidth + 140;
                else
                    frame.WidthRequest = tooltipNewData.CalculatorWidth;
            }
        }
        else
            tooltipAbsoluteLayout.Margin = new Thickness(0, 60, 15 + tooltipNewData.CalculatorWidth, 0);
        SizeRequest desiredSizeOne = stack.Measure(fr.Width, fr.Height);
        // Moves the target up by the status bar height so it lines up with the overlay, e.g.
        // Rect.Y 300 with a 24 bar gives Y 276.
        this.ToolTipRectangle = new Rectangle(new Point(tooltipNewData.Rect.X, (int)(tooltipNewData.Rect.Y - this.StatusBarHeight)), new Size(tooltipNewData.Rect.Width, (int)Microsoft.Maui.Controls.AbsoluteLayout.AutoSize));
        // Puts row one left of the target with a 10 gap: X 300 and a measured width of 120 give X
        // 170.
        this.RowOneRect = new Rectangle(new Point((int)(this.ToolTipRectangle.X - desiredSizeOne.Request.Width - 10), this.ToolTipRectangle.Y - (this.ToolTipRectangle.Height / 2)), new Size((int)desiredSizeOne.Request.Width, (int)AbsoluteLayout.AutoSize));
    }

    #endregion

    #region Properties

    public EventHandler CancelButtonEventHandler { get; set; }

    public Rectangle ToolTipRectangle
    {
        get => _toolTipRectangle;
        set
        {
            _toolTipRectangle = value;
            OnPropertyChanged(nameof(ToolTipRectangle));
        }
    }

    public Rectangle RowOneRect
    {
        get => _rowOneRect;
        set
        {
            _rowOneRect = value;
            OnPropertyChanged(nameof(RowOneRect));
        }
    }

    public Rectangle RowTwoColumnOneRect
    {
        get => _rowTwoColumnOneRect;
        set
        {
            _rowTwoColumnOneRect = value;
            OnPropertyChanged(nameof(RowTwoColumnOneRect));
        }
    }

    public Rectangle RowTwoColumnThreeRect
    {
        get => _rowTwoColumnThreeRect;
        set
        {
            _rowTwoColumnThreeRect = value;
            OnPropertyChanged(nameof(RowTwoColumnThreeRect));
        }
    }

    public Rectangle RowThreeRect
    {
        get => _rowThreeRect;
        set
        {
            _rowThreeRect = value;
            OnPropertyChanged(nameof(RowThreeRect));
        }
    }

    public double StatusBarHeight { get; set; }

    #endregion

    #region Methods

    private void CancelButton_Clicked(object sender, EventArgs e)
    {
        // Re-raises the backdrop tap with this view as sender; does nothing when no handler is
        // set.
        CancelButtonEventHandler?.Invoke(this, e);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
        {
            // Tablets use a fixed 200 width instead of the measured one, so X 500 gives 290; this
            // runs on every size allocation, before the base call.
            this.RowOneRect = new Rectangle(new Point(this.ToolTipRectangle.X - 200 - 10, this.ToolTipRectangle.Y - (this.ToolTipRectangle.Height / 2)), new Size(200, (int)AbsoluteLayout.AutoSize));
        }

        base.OnSizeAllocated(width, height);
    }

    #endregion
}
