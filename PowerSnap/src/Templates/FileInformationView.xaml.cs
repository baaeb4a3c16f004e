/*
 * Code-behind whose constructor only loads this view's paired XAML markup.
 */
namespace PowerSnap.Templates;

public partial class FileInformationView : ContentView
{
    public FileInformationView()
    {
        // Named XAML elements stay null until this call creates them.
        InitializeComponent();
    }
}
