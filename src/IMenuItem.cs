#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

/// <summary>
/// Base class for items placed on a menu screen.
/// </summary>
public abstract class IMenuItem
{
    #region Fields
    protected Rectangle bounds;
    protected MenuScreen level;
    protected bool isSelected = false;
    protected bool isMarkedForRemoval;
    #endregion
    #region Abstract Methods
    public abstract bool IsActive();

    public abstract bool IsVisible();

    public abstract bool IsSolid();

    public abstract bool IsInteractive();

    public abstract void SetActive(bool value);

    /// <summary>
    /// Applications should override this method to perform any logic needed.
    /// </summary>
    /// <param name="gameTime">Provides a snapshot of timing values.</param>
    public abstract void Update(GameTime gameTime, InputState input);

    /// <summary>
    /// This is called when the item should draw itself.
    /// </summary>
    /// <param name="spriteBatch">SpriteBatch object used for drawing.</param>
    public abstract void Draw(SpriteBatch spriteBatch, float flashModifier);
    #endregion

    #region Constructors
    public IMenuItem(MenuScreen screen, Rectangle bounds)
    {
        this.bounds = bounds;
        level = screen;
    }
    public IMenuItem(MenuScreen screen)
    {
        level = screen;
        // Bounds start empty, so centering before SetBounds positions the item as if it had zero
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
    public MenuScreen GetLevel() { return level; }

    /// <summary>
    /// Gets the item's bounding Rectangle.
    /// </summary>
    public Rectangle GetBounds() { return bounds; }

    /// <summary>
    /// Sets the item's bounding Rectangle.
    /// </summary>
    /// <param name="value"></param>
    public void SetBounds(Rectangle value)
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
    public int GetHeight() { return bounds.Height; }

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
    public Vector2 GetPosition() { return new Vector2(bounds.X, bounds.Y); }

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
    public virtual void SetCenterY(int value)
    {
        // Integer division rounds the half-height down. For example, height 5 centered at 10 gives
        // top 8.
        SetPosition(new Point(bounds.X, value - this.GetHeight() / 2));
    }

    /// <summary>
    /// Sets the center X position of the item.
    /// </summary>
    public void SetCenterX(int value)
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
        SetCenterY(y);
        SetCenterX(x);
    }

    /// <summary>
    /// Sets the item's center from a point.
    /// </summary>
    public void SetCenterFromPoint(Point value) { SetCenterY(value.Y); SetCenterX(value.X); }

    /// <summary>
    /// Centers the item on the given rectangle.
    /// </summary>
    public void SetCenterFromRectangle(Rectangle value) { SetCenterY(value.Y + (value.Height / 2)); SetCenterX(value.X + (value.Width / 2)); }

    #endregion
}
