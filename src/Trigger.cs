using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Class Trigger.
/// </summary>
public sealed class Trigger
{
    /// <summary>
    /// The instructions location
    /// </summary>
    private Rectangle instructionsBounds;

    /// <summary>
    /// The trigger area
    /// </summary>
    private Rectangle triggerArea;

    /// <summary>
    /// The is main
    /// </summary>
    private bool isMain;

    /// <summary>
    /// The level
    /// </summary>
    private Level level;

    /// <summary>
    /// Initializes a new instance of the <see cref="Trigger"/> class.
    /// </summary>
    /// <param name="rectangle">The rectangle.</param>
    /// <param name="isMain">if set to <c>true</c> [is main].</param>
    /// <param name="aLevel">The level.</param>
    public Trigger( Rectangle rectangle, bool isMain, Level aLevel )
    {
        this.level = aLevel;
        this.instructionsBounds = rectangle;
        // The trigger covers the rectangle minus its top 54 pixels; e.g. (0,0,100,120) gives
        // (0,54,100,66). A height below 54 leaves a negative height, which contains no point.
        this.triggerArea = new Rectangle(rectangle.X, rectangle.Y + 54, rectangle.Width, rectangle.Height - 54);
        this.isMain = isMain;
    }

    /// <summary>
    /// Updates the specified game time.
    /// </summary>
    /// <param name="gameTime">The game time.</param>
    public void Update( GameTime gameTime )
    {
        // Only the main trigger acts, and only before the ready time has elapsed; the player is
        // checked for null before its body is read.
        if (this.isMain && !this.level.IsReadyTimeElapsed() && this.level.GetPlayer() != null)
        {
            // The bottom body is tested, so the zone reacts to the player's lower part.
            var wPlayerPoint = new Point((int) Coords.ToDisplay(this.level.GetPlayer().GetBottomBody().GetPosition().X), (int) Coords.ToDisplay(this.level.GetPlayer().GetBottomBody().GetPosition().Y));
            if (this.triggerArea.Contains(wPlayerPoint))
            {
                this.level.ScheduleLevelChange(1, EventKind.HELP);
            }
        }
    }

    /// <summary>
    /// Draws the specified sprite batch.
    /// </summary>
    /// <param name="spriteBatch">The sprite batch.</param>
    public void Draw( SpriteBatch spriteBatch )
    {
        // The sprite frame at column 10, row 5 of the sheet is stretched over the whole
        // instructions rectangle, not just the trigger area.
        spriteBatch.Draw(Textures.SpriteSheet, this.instructionsBounds, new Rectangle(10 * SpriteAnimations.FrameWidth, 5 * SpriteAnimations.FrameHeight, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), Color.White);
    }
}
