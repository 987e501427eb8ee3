using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// The graphics device, its manager, the one SpriteBatch everything draws with, the drawable size,
/// and the smoke and sparks effects of a death.
/// </summary>
public static class Display
{
    public static GraphicsDeviceManager Graphics;
    public static GraphicsDevice GraphicsDevice;
    public static SpriteBatch SpriteBatch;
    public static ParticleEffect Smoke;
    public static ParticleEffect Sparks;

    /// <summary>
    /// The drawable area: the whole back buffer.
    /// </summary>
    public static Viewport Viewport
    {
        get
        {
            PresentationParameters parameters = GraphicsDevice.PresentationParameters;
            return new Viewport(0, 0, parameters.BackBufferWidth, parameters.BackBufferHeight);
        }
    }

    public static void Initialize(GraphicsDeviceManager graphics)
    {
        Graphics = graphics;
        GraphicsDevice = graphics.GraphicsDevice;
        SpriteBatch = new SpriteBatch(GraphicsDevice);
        Smoke = new ParticleEffect(Color.Gray, 12, 40f, 1.5f);
        Sparks = new ParticleEffect(Color.Yellow, 16, 160f, 0.6f);
    }

    /// <summary>
    /// Grows the back buffer (and the window) by the amount, in whole pixels.
    /// </summary>
    public static void Resize(Vector2 amount)
    {
        Viewport current = Viewport;
        SetSize(current.Width + (int)amount.X, current.Height + (int)amount.Y);
    }

    public static void SetSize(int width, int height)
    {
        Viewport current = Viewport;
        if (current.Width == width && current.Height == height)
        {
            return;
        }
        Graphics.PreferredBackBufferWidth = width;
        Graphics.PreferredBackBufferHeight = height;
        Graphics.ApplyChanges();
    }
}
