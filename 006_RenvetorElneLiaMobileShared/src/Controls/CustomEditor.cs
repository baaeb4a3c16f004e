namespace Renvetor.ElneLia.Mobile.Shared.Controls;

/// <summary>
/// The editor the app's message and note fields use; the app styles it by this type.
/// </summary>
public class CustomEditor : Editor
{
}
