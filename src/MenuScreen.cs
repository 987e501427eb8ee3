using Microsoft.Xna.Framework;

/// <summary>
/// A text style: which font to use, its colours and a line-height scale. Menu items, labels and
/// dialogue boxes take one of the styles held by Textures.
/// </summary>
public sealed class MenuScreen
{
    public FontKey Name;
    public Color TextColor;
    public Color ShadowColor;
    public Color HighlightColor;
    /// <summary>
    /// Line height as a multiple of the font's measured height (used by dialogue boxes).
    /// </summary>
    public float LineScale;

    public MenuScreen(FontKey name, Color textColor, Color shadowColor, Color highlightColor, float lineScale)
    {
        Name = name;
        TextColor = textColor;
        ShadowColor = shadowColor;
        HighlightColor = highlightColor;
        LineScale = lineScale;
    }
}
