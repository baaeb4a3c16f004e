/*
 * A reusable page header that shows one of several header layouts, chosen from a page identifier
 * string. Two bindable properties, ParentContentView (the identifier) and HeaderTitle (the title
 * text), each call VisibleProperty when they receive a non-null new value, passing the other
 * property's current value. Either one can therefore be set first, and the header is rebuilt with
 * whatever the other holds. VisibleProperty hides the section headers, then shows the section
 * picked by the first substring match, and records the identifier in HeadTitle.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace PowerSnap.Template;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CustomHeaderTemplate : ContentView
{
   
    string headTitle;
    public string HeadTitle
    {
        get
        {
            return headTitle;
        }
        set
        {
            // Ordinal comparison skips the change notification when the text is unchanged.
            if (string.Equals(headTitle, value, StringComparison.Ordinal))
            {
                return;
            }
            headTitle = value;
            OnPropertyChanged();
        }
    }
    public CustomHeaderTemplate()
    {
        try
        {
            InitializeComponent();
            // Every section starts hidden with empty labels until an identifier arrives; any
            // exception here is swallowed, leaving the view as far as it got.
            DashBoardHeader.IsVisible = false;
            ProfileHeader.IsVisible = false;
            TitleHeader.IsVisible = false;
            SaveQuote.IsVisible = false;
            CalculatororFileOutput.IsVisible = false;
            TitleText.Text = string.Empty;
            OutputPageBackLabelText.Text = string.Empty;
            BackLabelText.Text = string.Empty;
        }
        catch
        {

        }       
    }
    /// <summary>
    /// Holds the page identifier; its change callback rebuilds the header.
    /// </summary>
    public static readonly BindableProperty ParentContentViewProperty = BindableProperty.Create(
    nameof(ParentContentView), typeof(string), typeof(CustomHeaderTemplate), propertyChanged: OnParentContentViewPropertyChanged,
    defaultBindingMode: BindingMode.OneWay);
    public object ParentContentView
    {
        get
        {
            return GetValue(ParentContentViewProperty);
        }
        set
        {
            if (object.Equals(ParentContentView, value))
            {
                return;
            }
            SetValue(ParentContentViewProperty, value);
            OnPropertyChanged();
        }
    }
    private static void OnParentContentViewPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        try
        {
            // A null new value is ignored, so clearing the identifier leaves the current header as
            // it is.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as CustomHeaderTemplate).ParentContentView = newValue;
                (bindable as CustomHeaderTemplate).VisibleProperty(newValue.ToString(), (bindable as CustomHeaderTemplate).HeaderTitle?.ToString() ?? string.Empty);
            }
        }
        catch
        {
        }
    }    
    /// <summary>
    /// Holds the title text shown by the title-style headers.
    /// </summary>
    public static readonly BindableProperty HeaderTitleProperty = BindableProperty.Create(
    nameof(HeaderTitle), typeof(string), typeof(CustomHeaderTemplate), propertyChanged: OnHeaderTitlePropertyChanged,
    defaultBindingMode: BindingMode.OneWay);
    public object HeaderTitle
    {
        get
        {
            return GetValue(HeaderTitleProperty);
        }
        set
        {
            if (object.Equals(HeaderTitle, value))
            {
                return;
            }
            SetValue(HeaderTitleProperty, value);
            OnPropertyChanged();
        }
    }
    private static void OnHeaderTitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        try
        {
            // The current identifier is passed along with the new title, so a title change re-runs
            // the same branch with the new text.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as CustomHeaderTemplate).HeaderTitle = newValue;
                (bindable as CustomHeaderTemplate).VisibleProperty((bindable as CustomHeaderTemplate).ParentContentView?.ToString() ?? string.Empty, newValue.ToString());
            }
        }
        catch
        {
        }
    }    
    /// <summary>
    /// Branches are checked in order and the first match wins, e.g. an identifier
    /// "DashBoardProfile" shows the dashboard header, not the profile one.
    /// </summary>
    public void VisibleProperty(string newValue,string titleText)
    {
        DashBoardHeader.IsVisible = false;
        ProfileHeader.IsVisible = false;
        TitleHeader.IsVisible = false;
        CalculatororFileOutput.IsVisible = false;
        // An empty identifier keeps the previous HeadTitle, which the final branch still reads.
        if (!string.IsNullOrEmpty(newValue))
        {
            HeadTitle = newValue;
        }

        if(newValue != null && (newValue.Contains("DashBoard") || newValue.Contains("ProfPhotoEdit")))
        {
            DashBoardHeader.IsVisible = true;
        }        
        else if (newValue != null && newValue.Contains("Profile"))
        {
            ProfileHeader.IsVisible = true;            
        }
        else if (newValue != null && newValue.Contains("CalcOutput"))
        {
            CalculatororFileOutput.IsVisible = true;
            // "CalcOutput" pages label the back action "Exit" and offer the save-quote button;
            // "FileCardOutput" or "SampleQuote" pages return to "Dashboard" without it.
            OutputPageBackLabelText.Text = "Exit";
            SaveQuote.IsVisible = true;            
        }
        else if (newValue != null && (newValue.Contains("FileCardOutput") || newValue.Contains("SampleQuote")))
        {
            CalculatororFileOutput.IsVisible = true;
            OutputPageBackLabelText.Text = "Dashboard";
            SaveQuote.IsVisible = false;            
        }
        else if(newValue != null && newValue.Contains("Welcome"))
        {
            // Welcome pages show only the title, with the back label and its arrow hidden.
            TitleHeader.IsVisible = true;
            TitleText.Text = titleText;
            BackLabelText.IsVisible = false;
            BackLabelArrowText.IsVisible = false;
        }
        else
        {
            TitleHeader.IsVisible = true;
            TitleText.Text = titleText;
            // Example: HeadTitle "StaticCalculatorOutputPage" gives "Exit"; "Settings" gives
            // "Back".
            BackLabelText.Text = HeadTitle != null && HeadTitle.Contains("StaticCalculatorOutput") ? "Exit" : "Back";
        }
    }
}
