using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// The game: a 500x500 window. At start it loads the settings, the content and the sounds and
/// shows the main menu; each frame it reads the keyboard and mouse into an InputState for the
/// screens.
/// </summary>
public sealed class PlatformerGame : Game
{
    private GraphicsDeviceManager graphics;
    private KeyboardState previousKeys;
    private MouseState previousMouse;
    public ScreenManager Screens;

    public PlatformerGame()
    {
        this.graphics = new GraphicsDeviceManager(this);
        this.graphics.PreferredBackBufferWidth = 500;
        this.graphics.PreferredBackBufferHeight = 500;
        this.Content.RootDirectory = "Content";
        this.IsMouseVisible = true;
        Debug.SetGame(this);
    }

    protected override void Initialize()
    {
        Features.Load();
        base.Initialize();
    }

    protected override void LoadContent()
    {
        Display.Initialize(this.graphics);
        Textures.Load(this.Content);
        Audio2.Load(this.Content.RootDirectory);
        Audio2.ApplyVolume();
        this.ShowMainMenu();
    }

    /// <summary>
    /// Starts over on a new main menu, with no game open.
    /// </summary>
    public void ShowMainMenu()
    {
        this.Screens = new ScreenManager();
        this.Screens.ChangeScreen(ScreenFactory.MainMenu);
    }

    protected override void Update(GameTime gameTime)
    {
        KeyboardState keys = Keyboard.GetState();
        MouseState mouse = Mouse.GetState();
        InputState input = new InputState(keys, this.previousKeys, mouse, this.previousMouse);
        this.previousKeys = keys;
        this.previousMouse = mouse;
        this.Screens.Update(gameTime, input);
        base.Update(gameTime);
    }

    protected override void Draw(GameTime gameTime)
    {
        this.Screens.Draw(gameTime);
        base.Draw(gameTime);
    }
}
