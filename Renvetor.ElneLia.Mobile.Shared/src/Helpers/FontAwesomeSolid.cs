namespace Renvetor.ElneLia.Mobile.Shared.Helpers;

/// <summary>
/// Glyphs of the Font Awesome Solid font (resource "FontAwesomeSolid") that the shared views show.
/// </summary>
public static class FontAwesomeSolid
{
    public const string Times = "\uf00d";
}
