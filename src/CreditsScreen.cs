using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// The credits: the game's title in the middle of the window. A click or any key goes back to the
/// main menu.
/// </summary>
public sealed class CreditsScreen
{
    private ScreenManager screenManager;
    private TextLabel titleLabel;

    public CreditsScreen(ScreenManager screenManager)
    {
        this.screenManager = screenManager;
        this.titleLabel = new TextLabel(Textures.TitleFont, Point.Zero, Localizer.GetString(159056293));
        this.titleLabel.SetCenteredX(250);
        this.titleLabel.SetCenteredY(250);
    }

    public void Update(GameTime gameTime, InputState input)
    {
        this.titleLabel.Update(gameTime, input);
        if (input.IsAnyKeyPressed() || input.IsMouseClicked())
        {
            this.screenManager.ChangeScreen(ScreenFactory.MainMenu);
        }
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        this.titleLabel.Draw(spriteBatch, 1f);
    }
}
