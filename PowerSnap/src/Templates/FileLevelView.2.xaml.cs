using PowerSnap.Controls;

namespace PowerSnap.Templates;

public partial class FileLevelView : ContentView
{
}
