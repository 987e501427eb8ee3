using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A box with a title and a text over the level. Show fades in the retry box after a death. The
/// hold box (ShowHold) stays for a given time with a bar that runs down; HoldSuccess marks the
/// hold as reached, which draws the bar in the highlight colour.
/// </summary>
public sealed class MessageBox
{
    private static readonly TimeSpan FadeTime = TimeSpan.FromSeconds(0.5);
    private Rectangle bounds;
    private string title;
    private string text;
    private bool visible;
    private TimeSpan shownFor;
    private bool holding;
    private bool holdSucceeded;
    private TimeSpan holdDuration;
    private TimeSpan holdLeft;

    public MessageBox(Rectangle bounds, string title, string text)
    {
        this.bounds = bounds;
        this.title = title;
        this.text = text;
    }

    public void Show()
    {
        visible = true;
        shownFor = TimeSpan.Zero;
    }

    public void Update(GameTime gameTime)
    {
        if (visible)
        {
            shownFor += gameTime.ElapsedGameTime;
        }
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        if (visible)
        {
            float alpha = (float)Math.Min(1.0, shownFor.TotalSeconds / FadeTime.TotalSeconds);
            DrawBox(spriteBatch, alpha);
        }
    }

    /// <summary>
    /// Shows the box for the given time, starting again if it is already shown.
    /// </summary>
    public void ShowHold(TimeSpan duration)
    {
        holding = true;
        holdSucceeded = false;
        holdDuration = duration;
        holdLeft = duration;
    }

    public void HoldSuccess()
    {
        holdSucceeded = true;
    }

    /// <summary>
    /// Counts the hold down and ends it when its time is up.
    /// </summary>
    public void CheckHoldSuccess(GameTime gameTime)
    {
        if (!holding)
        {
            return;
        }
        holdLeft -= gameTime.ElapsedGameTime;
        if (holdLeft <= TimeSpan.Zero)
        {
            holding = false;
        }
    }

    /// <summary>
    /// Draws the hold box and its bar while the hold lasts, inside the caller's Begin/End.
    /// </summary>
    public void DrawHoldSignal(SpriteBatch spriteBatch)
    {
        if (!holding)
        {
            return;
        }
        DrawBox(spriteBatch, 1f);
        float left = (float)(holdLeft.TotalSeconds / holdDuration.TotalSeconds);
        Rectangle bar = new Rectangle(bounds.X + 4, bounds.Bottom - 8, (int)((bounds.Width - 8) * left), 4);
        Color color = holdSucceeded ? Textures.MenuFont.HighlightColor : Textures.MenuFont.TextColor;
        spriteBatch.Draw(Textures.Pixel, bar, color);
    }

    private void DrawBox(SpriteBatch spriteBatch, float alpha)
    {
        spriteBatch.Draw(Textures.Pixel, bounds, Color.Black * (0.75f * alpha));
        SpriteFont titleFont = Textures.Fonts[Textures.MenuFont.Name];
        SpriteFont textFont = Textures.Fonts[Textures.SmallFont.Name];
        Vector2 titleSize = titleFont.MeasureString(title);
        Vector2 position = new Vector2(bounds.Center.X - titleSize.X / 2f, bounds.Y + 6);
        spriteBatch.DrawString(titleFont, title, position + Vector2.One, Textures.MenuFont.ShadowColor * alpha);
        spriteBatch.DrawString(titleFont, title, position, Textures.MenuFont.TextColor * alpha);
        Vector2 textSize = textFont.MeasureString(text);
        position = new Vector2(bounds.Center.X - textSize.X / 2f, position.Y + titleSize.Y + 4);
        spriteBatch.DrawString(textFont, text, position, Textures.SmallFont.TextColor * alpha);
    }
}
