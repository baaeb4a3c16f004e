using Microsoft.Maui.Controls;

namespace PowerSnap.Platforms;

/// <summary>
/// Keyboard helper of KeyboardView.
/// </summary>
public class KeyboardViewRenderer
{
    /// <summary>
    /// Hides the soft keyboard by taking the focus from the view that has it on the page shown.
    /// </summary>
    public void HideKeyboard()
    {
        var page = Shell.Current?.CurrentPage;
        if (page == null)
            return;

        foreach (var view in page.GetVisualTreeDescendants().OfType<VisualElement>())
        {
            if (view.IsFocused)
                view.Unfocus();
        }
    }
}
