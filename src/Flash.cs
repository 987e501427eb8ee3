/*
 * Adds up the time since the flash began, and on each Draw turns it into progress through the
 * current burst: a white square centered on the position that grows as it fades.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// The death flash: count white bursts, one after another, each growing and fading at a display
/// point.
/// </summary>
public sealed class Flash
{
    private static readonly TimeSpan Burst = TimeSpan.FromMilliseconds(400d);
    private Vector2 position;
    private int count;
    private TimeSpan elapsed;

    /// <summary>
    /// The world argument is not kept.
    /// </summary>
    public Flash(Context world, Vector2 position, int count)
    {
        this.position = position;
        this.count = count;
        this.elapsed = TimeSpan.Zero;
    }

    public void Update(GameTime gameTime)
    {
        this.elapsed += gameTime.ElapsedGameTime;
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        // After count bursts, that is count times 400 ms, nothing more is drawn; a count of 0
        // draws nothing at all.
        if (this.elapsed.Ticks >= Burst.Ticks * this.count)
        {
            return;
        }
        // At 500 ms the flash is 100 ms into its second burst, so t = 0.25, the size is 40 pixels
        // and the opacity is 0.75.
        float t = (float)(this.elapsed.Ticks % Burst.Ticks) / Burst.Ticks;
        int size = (int)(20f + 80f * t);
        spriteBatch.Draw(Textures.Pixel, new Rectangle((int)this.position.X - size / 2, (int)this.position.Y - size / 2, size, size), Color.White * (1f - t));
    }
}
