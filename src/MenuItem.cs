#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

/// <summary>
/// Base class for items placed on a menu screen.
/// </summary>
public abstract class MenuItem
{
    #region Fields
    protected Rectangle bounds;
    protected MenuScreen style;
    protected bool isSelected = false;
    protected bool isMarkedForRemoval;
    protected Vector2 textPosition;
    #endregion
    #region Abstract Methods
    public abstract bool IsButton { get; }

    public abstract bool CanSelect { get; }

    public abstract bool IsClicked { get; }

    public abstract bool IsHighlighted { get; set; }

    /// <summary>
    /// Applications should override this method to perform any logic needed.
    /// </summary>
    /// <param name="gameTime">Provides a snapshot of timing values.</param>
    public abstract void Update(GameTime gameTime, InputState input);

    /// <summary>
    /// This is called when the item should draw itself.
    /// </summary>
    /// <param name="spriteBatch">SpriteBatch object used for drawing.</param>
    public abstract void Draw(SpriteBatch spriteBatch, float alpha);
    #endregion

    #region Constructors
    public MenuItem(MenuScreen screen, Rectangle bounds)
    {
        this.bounds = bounds;
        style = screen;
    }
    public MenuItem(MenuScreen screen)
    {
        style = screen;
        // Bounds start empty, so centering before Bounds is set positions the item as if it had zero
        // size.
        bounds = Rectangle.Empty;
    }
    #endregion
    #region Methods

    /// <summary>
    /// Gets whether or not this item is marked for removal.
    /// </summary>
    public virtual bool IsMarkedForRemoval() { return isMarkedForRemoval; }

    /// <summary>
    /// Sets whether or not this item is marked for removal.
    /// </summary>
    public virtual void SetMarkedForRemoval(bool value) { isMarkedForRemoval = value; }

    /// <summary>
    /// Returns true if the item is selected.
    /// </summary>
    public bool IsSelected() { return isSelected; }

    /// <summary>
    /// Sets the selected state of the item.
    /// </summary>
    /// <param name="value">Pass true to select the item; Pass false to deselect it.</param>
    public void SetSelected(bool value) { isSelected = value; }

    /// <summary>
    /// Gets the screen this item belongs to.
    /// </summary>
    /// <returns>Screen passed to the item in its constructor.</returns>
    public MenuScreen Theme() { return style; }

    /// <summary>
    /// Gets the item's bounding Rectangle.
    /// </summary>
    public Rectangle Bounds() { return bounds; }

    /// <summary>
    /// Sets the item's bounding Rectangle.
    /// </summary>
    /// <param name="value"></param>
    public void Bounds(Rectangle value)
    {
        bounds = value;
    }

    /// <summary>
    /// Gets the item's width in pixels.
    /// </summary>
    public int GetWidth() { return bounds.Width; }

    /// <summary>
    /// Gets the item's height in pixels.
    /// </summary>
    public int Height() { return bounds.Height; }

    /// <summary>
    /// Gets the item's right bounds in pixels.
    /// </summary>
    public int GetRight() { return bounds.Right; }

    /// <summary>
    /// Gets the item's left bounds in pixels.
    /// </summary>
    public int GetLeft() { return bounds.Left; }

    /// <summary>
    /// Gets the item's top bounds in pixels.
    /// </summary>
    public int GetTop() { return bounds.Top; }

    /// <summary>
    /// Gets the item's bottom bound in pixels.
    /// </summary>
    public int GetBottom() { return bounds.Bottom; }

    /// <summary>
    /// Gets the item's X and Y position in a 2D Vector.
    /// </summary>
    public Vector2 Position() { return new Vector2(bounds.X, bounds.Y); }

    /// <summary>
    /// Gets the Point value at the center of the item.
    /// </summary>
    public Point GetCenter() { return bounds.Center; }

    /// <summary>
    /// Sets the top-left position of the item.
    /// </summary>
    public virtual void SetPosition(Point value)
    {
        // Only the top-left corner moves; the width and height are kept.
        bounds = new Rectangle(value.X, value.Y, bounds.Width, bounds.Height);
    }

    ///Sets the center y position of the item.
    public virtual void SetCenteredY(int value)
    {
        // Integer division rounds the half-height down. For example, height 5 centered at 10 gives
        // top 8.
        SetPosition(new Point(bounds.X, value - this.Height() / 2));
    }

    /// <summary>
    /// Sets the center X position of the item.
    /// </summary>
    public void SetCenteredX(int value)
    {
        SetPosition(new Point(value - this.GetWidth() / 2, bounds.Y));
    }

    /// <summary>
    /// Sets the center X and Y positions of the item.
    /// </summary>
    public virtual void SetCenter(int x, int y)
    {
        // Y is set before X. Both go through SetPosition, so an override of it sees two separate
        // moves.
        SetCenteredY(y);
        SetCenteredX(x);
    }

    /// <summary>
    /// Sets the item's center from a point.
    /// </summary>
    public void SetCenterFromPoint(Point value) { SetCenteredY(value.Y); SetCenteredX(value.X); }

    /// <summary>
    /// Centers the item on the given rectangle.
    /// </summary>
    public void SetCenterFromRectangle(Rectangle value) { SetCenteredY(value.Y + (value.Height / 2)); SetCenteredX(value.X + (value.Width / 2)); }

    /// <summary>
    /// A disabled item ignores the mouse and draws only its shadow.
    /// </summary>
    public bool IsDisabled { get; set; }

    /// <summary>
    /// The font of the item's style.
    /// </summary>
    public SpriteFont Font() { return Textures.Fonts[style.Name]; }

    /// <summary>
    /// Where the item's text is drawn.
    /// </summary>
    public Vector2 TextPosition() { return textPosition; }

    public void TextPosition(Vector2 value) { textPosition = value; }

    /// <summary>
    /// Where the text's shadow is drawn: one pixel right of and below the text.
    /// </summary>
    public Vector2 ShadowPosition() { return textPosition + Vector2.One; }

    #endregion
}
