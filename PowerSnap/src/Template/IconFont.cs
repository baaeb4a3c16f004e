namespace PowerSnap.Template;

/// <summary>
/// Glyphs of the icon font that the views show.
/// </summary>
public static class IconFont
{
    public const string Home = "\uf015";
}
