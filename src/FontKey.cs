/// <summary>
/// Key of a SpriteFont in Textures.Fonts. Dialogue and DialogueLarge are the two sizes that
/// Features.FontSize chooses between for dialogue boxes.
/// </summary>
public enum FontKey
{
    Title,
    Subtitle,
    Menu,
    Small,
    Hint,
    Dialogue,
    DialogueLarge
}
