namespace PowerSnap.Template;

/// <summary>
/// Glyphs of the Font Awesome 5 Solid font (resource "FontAwesomeSolid") that the views show.
/// </summary>
public static class FontAwesomeSolid
{
    public const string Circle = "\uf111";
    public const string EllipsisVertical = "\uf142";
}
