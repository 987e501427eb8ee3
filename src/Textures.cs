using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// The fonts, text styles and textures loaded from the content folder at start.
/// </summary>
public static class Textures
{
    public static Dictionary<FontKey, SpriteFont> Fonts = new Dictionary<FontKey, SpriteFont>();
    public static MenuScreen TitleFont = new MenuScreen(FontKey.Title, Color.White, Color.Black, Color.Gold, 1f);
    public static MenuScreen SubtitleFont = new MenuScreen(FontKey.Subtitle, Color.LightGray, Color.Black, Color.Gold, 1f);
    public static MenuScreen SmallFont = new MenuScreen(FontKey.Small, Color.LightGray, Color.Black, Color.Gold, 1f);
    public static MenuScreen HintFont = new MenuScreen(FontKey.Hint, Color.Gray, Color.Black, Color.Gold, 1f);
    public static MenuScreen MenuFont = new MenuScreen(FontKey.Menu, Color.White, Color.Black, Color.Gold, 1f);
    private static MenuScreen dialogueFont = new MenuScreen(FontKey.Dialogue, Color.Black, Color.DarkGray, Color.Black, 1.2f);
    private static MenuScreen largeDialogueFont = new MenuScreen(FontKey.DialogueLarge, Color.Black, Color.DarkGray, Color.Black, 1.2f);
    /// <summary>
    /// The 44x69-cell sheet of every animation frame and level object.
    /// </summary>
    public static Texture2D SpriteSheet;
    public static Texture2D Background;
    /// <summary>
    /// A 1x1 white pixel, tinted to draw solid rectangles.
    /// </summary>
    public static Texture2D Pixel;
    public static Texture2D Placeholder;

    /// <summary>
    /// The dialogue style; Features.FontSize chooses its normal or large font.
    /// </summary>
    public static MenuScreen DialogueFont
    {
        get { return Features.FontSize == 1 ? largeDialogueFont : dialogueFont; }
    }

    public static void Load(ContentManager content)
    {
        Fonts[FontKey.Title] = content.Load<SpriteFont>("Fonts/Font30");
        Fonts[FontKey.Subtitle] = content.Load<SpriteFont>("Fonts/Font20");
        Fonts[FontKey.Menu] = content.Load<SpriteFont>("Fonts/Font20");
        Fonts[FontKey.Small] = content.Load<SpriteFont>("Fonts/Font14");
        Fonts[FontKey.Hint] = content.Load<SpriteFont>("Fonts/Font12");
        Fonts[FontKey.Dialogue] = content.Load<SpriteFont>("Fonts/Font14");
        Fonts[FontKey.DialogueLarge] = content.Load<SpriteFont>("Fonts/Font18");
        SpriteSheet = content.Load<Texture2D>("Textures/SpriteSheet");
        Background = content.Load<Texture2D>("Textures/Background");
        Pixel = content.Load<Texture2D>("Textures/Pixel");
        Placeholder = content.Load<Texture2D>("Textures/Placeholder");
    }
}
