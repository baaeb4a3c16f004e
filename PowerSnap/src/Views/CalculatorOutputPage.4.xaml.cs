using PowerSnap.Infrastructure;
using PowerSnap.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using SkiaSharp;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;


namespace PowerSnap.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CalculatorOutputPage : BaseContentPage
{
}
