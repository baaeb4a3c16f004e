/*
 * A MAUI cell template, compiled from its XAML, that exposes two bindable properties, a parent
 * context object and a view model name, so the view holding it can bind them. They start out null
 * and empty and flow one way from source to target. Each change callback writes a non-null new
 * value back through the matching CLR property.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ElneLia.Mobile.Shared.Helpers;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AdditionalDocCellTemplate : CustomShadowFrame
{
    public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
        nameof(ParentContext),
        typeof(object),
        typeof(AdditionalDocCellTemplate),
        null,
        BindingMode.OneWay,
        propertyChanged: OnParentContextPropertyChanged);

    public static readonly BindableProperty ViewModelNameProperty = BindableProperty.Create(
        nameof(ViewModelName),
        typeof(string),
        typeof(AdditionalDocCellTemplate),
        string.Empty,
        BindingMode.OneWay,
        propertyChanged: OnViewModelNamePropertyChanged);

    public AdditionalDocCellTemplate()
    {
        InitializeComponent();
    }

    public object ParentContext
    {
        get => GetValue(ParentContextProperty);
        set => SetValue(ParentContextProperty, value);
    }

    public string ViewModelName
    {
        get => (string)GetValue(ViewModelNameProperty);
        set => SetValue(ViewModelNameProperty, value);
    }

    private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The comparison is between object references, so two equal but separate string or boxed
        // values still pass, while a null new value skips the write-back.
        if (newValue != oldValue && newValue != null)
        {
            (bindable as AdditionalDocCellTemplate).ParentContext = newValue;
        }
    }

    private static void OnViewModelNamePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The cast to string holds because the property is declared with type string.
        if (newValue != oldValue && newValue != null)
        {
            (bindable as AdditionalDocCellTemplate).ViewModelName = (string)newValue;
        }
    }
}
