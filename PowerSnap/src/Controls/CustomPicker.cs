using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

/// <summary>
/// The app's picker; App.CurrentPicker holds the one that is open.
/// </summary>
public class CustomPicker : Picker
{
}
