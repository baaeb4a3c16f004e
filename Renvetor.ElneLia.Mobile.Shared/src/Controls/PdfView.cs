/*
 * A WebView with a bindable string Uri, null by default and one-way bound; nothing in this class
 * loads it into the view.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System;

namespace Renvetor.ElneLia.Mobile.Shared.Controls;

public class PdfView : WebView
{
    public static readonly BindableProperty UriProperty =
        BindableProperty.Create(nameof(Uri), typeof(string), typeof(PdfView), null, defaultBindingMode: BindingMode.OneWay);

    public string Uri
    {
        get => (string)GetValue(UriProperty);
        set => SetValue(UriProperty, value);
    }

    public PdfView()
    {

    }
}
