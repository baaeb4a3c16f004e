/*
 * Code-behind for a MAUI ContentView whose whole layout is defined in its XAML file.
 */
using Microsoft.Maui.Controls;
using PowerSnap.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Colors = Microsoft.Maui.Graphics.Colors;
using PowerSnap.ViewModels;

namespace PowerSnap.Template
{
    public partial class CalculatorOutputSingleRow : ContentView
    {
        public CalculatorOutputSingleRow()
        {
            // Builds the XAML-declared content; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
