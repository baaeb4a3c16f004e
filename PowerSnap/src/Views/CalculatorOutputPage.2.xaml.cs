using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Storage;
using PowerSnap.Infrastructure;
using PowerSnap.Models;
using Renvetor.ElneLia.Mobile.Models;

namespace PowerSnap.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CalculatorOutputPage : BaseContentPage
{
}
