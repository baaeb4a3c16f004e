using PowerSnap.Infrastructure;

namespace PowerSnap.Views
{
    /// <summary>
    /// One compared output line (CompareModel): its value in each scenario.
    /// </summary>
    public partial class CompareCalculatorOutputCard : ContentView
    {
        public CompareCalculatorOutputCard()
        {
            InitializeComponent();
        }
    }
}
