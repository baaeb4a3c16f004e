/*
 * Code-behind for a content view whose constructor only builds its XAML-declared layout.
 */
namespace PowerSnap.Templates;

public partial class ProgressView : ContentView
{
    public ProgressView()
    {
        InitializeComponent();
    }
}
