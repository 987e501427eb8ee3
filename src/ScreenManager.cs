using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Owns the screens (main menu, options, credits and the game) and the one that is current;
/// updates and draws it every frame. The menus draw inside its batch, over the background; the game
/// screen's level begins and ends its own batches.
/// </summary>
public sealed class ScreenManager
{
    private ScreenFactory current;
    private MainMenuScreen mainMenu;
    private OptionsScreen options;
    private CreditsScreen credits;
    private GameScreen game;

    public ScreenFactory GetCurrentScreen()
    {
        return current;
    }

    /// <summary>
    /// The game screen, or null when no game is open.
    /// </summary>
    public GameScreen GetGameScreen()
    {
        return game;
    }

    /// <summary>
    /// Makes the screen current. The menus are built new each time (the main menu locks itself
    /// once Start is chosen); the game screen is kept while a game is open.
    /// </summary>
    public void ChangeScreen(ScreenFactory screen)
    {
        switch (screen)
        {
            case ScreenFactory.MainMenu:
                mainMenu = new MainMenuScreen(this);
                break;
            case ScreenFactory.Options:
                options = new OptionsScreen(this, false);
                break;
            case ScreenFactory.Credits:
                credits = new CreditsScreen(this);
                break;
            case ScreenFactory.Game:
                if (game == null)
                {
                    game = new GameScreen(this);
                }
                break;
        }
        current = screen;
    }

    /// <summary>
    /// Tells the open game's player the mode; does nothing when no game is open.
    /// </summary>
    public void SetLevelMode(LevelMode mode)
    {
        if (game != null && game.GetLevel().GetPlayer() != null)
        {
            game.GetLevel().GetPlayer().SetMode(mode);
        }
    }

    /// <summary>
    /// The player of the game screen's level. The game screen, and with it the save slot's current
    /// level, is built here when no game is open yet.
    /// </summary>
    public Actor GetPlayer()
    {
        if (game == null)
        {
            game = new GameScreen(this);
        }
        return game.GetLevel().GetPlayer();
    }

    /// <summary>
    /// Closes the pause menu of the open game.
    /// </summary>
    public void ResumeGame()
    {
        if (game != null)
        {
            game.Resume();
        }
    }

    /// <summary>
    /// Drops the open game and shows a new main menu; the next Start opens the save slot again.
    /// </summary>
    public void QuitToMenu()
    {
        CloseGame();
        ChangeScreen(ScreenFactory.MainMenu);
    }

    /// <summary>
    /// Drops the game after its last level and shows the credits.
    /// </summary>
    public void EndGame()
    {
        CloseGame();
        ChangeScreen(ScreenFactory.Credits);
    }

    private void CloseGame()
    {
        if (game != null)
        {
            game.Close();
            game = null;
        }
    }

    public void Update(GameTime gameTime, InputState input)
    {
        switch (current)
        {
            case ScreenFactory.MainMenu:
                mainMenu.Update(gameTime, input);
                break;
            case ScreenFactory.Options:
                options.Update(gameTime, input);
                break;
            case ScreenFactory.Credits:
                credits.Update(gameTime, input);
                break;
            case ScreenFactory.Game:
                game.Update(gameTime, input);
                break;
        }
    }

    public void Draw(GameTime gameTime)
    {
        Display.GraphicsDevice.Clear(Color.Black);
        if (current == ScreenFactory.Game)
        {
            game.Draw(gameTime);
            return;
        }
        SpriteBatch spriteBatch = Display.SpriteBatch;
        spriteBatch.Begin();
        spriteBatch.Draw(Textures.Background, Display.Viewport.Bounds, Color.White);
        switch (current)
        {
            case ScreenFactory.MainMenu:
                mainMenu.Draw(spriteBatch);
                break;
            case ScreenFactory.Options:
                options.Draw(spriteBatch);
                break;
            case ScreenFactory.Credits:
                credits.Draw(spriteBatch);
                break;
        }
        spriteBatch.End();
    }
}
