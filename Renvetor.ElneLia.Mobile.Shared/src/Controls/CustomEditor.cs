namespace Renvetor.ElneLia.Mobile.Shared.Controls;

/// <summary>
/// The editor the app's message and note fields use; the app styles it by this type.
/// </summary>
public class CustomEditor : Editor
{
    /// <summary>
    /// The value the page hands along with the editor's text (CustomEditorPage binds it).
    /// </summary>
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(CustomEditor));

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }
}
