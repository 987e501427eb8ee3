using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Class SignPost.
/// </summary>
internal sealed class SignPost : StateMachine
{
    /// <summary>
    /// The target index
    /// </summary>
    private int targetIndex;

    /// <summary>
    /// The text
    /// </summary>
    private string text;

    /// <summary>
    /// The position text
    /// </summary>
    private Vector2 textPosition;

    /// <summary>
    /// Initializes a new instance of the <see cref="SignPost"/> class.
    /// </summary>
    /// <param name="origin">The origin.</param>
    /// <param name="aLevel">The level.</param>
    /// <param name="aTargetIndex">The target index.</param>
    /// <param name="text">The text.</param>
    public SignPost( Point origin, Level aLevel, int aTargetIndex, string text ) : base(origin, aLevel)
    {
        this.targetIndex = aTargetIndex;
        this.text = text;
        var wTextSize = Textures.Fonts[FontKey.Menu].MeasureString(text);
        // Centres the text over bounds and puts its bottom 5 pixels above the top edge of bounds; e.g. text
        // 40 wide with bounds.Center.X 100 gives X 80.
        this.textPosition = new Vector2(this.bounds.Center.X - (wTextSize.X / 2), this.bounds.Y - 5 - (int) wTextSize.Y);
    }

    /// <summary>
    /// Gets the target index.
    /// </summary>
    /// <returns>System.Int32.</returns>
    public int GetTargetIndex()
    {
        return this.targetIndex;
    }

    /// <summary>
    /// Evaluates the specified actor.
    /// </summary>
    /// <param name="aActor">The actor.</param>
    /// <returns><c>true</c> if the actor touched the sign, <c>false</c> otherwise.</returns>
    public override bool HandleCollisionWith( Actor aActor )
    {
        if (this.isOpen)
        {
            // The top body's position is converted with Coords.ToDisplay and truncated to int before the
            // hit test against entryZone.
            var wActorPoint = new Point((int) Coords.ToDisplay(aActor.GetTopBody().GetPosition().X), (int) Coords.ToDisplay(aActor.GetTopBody().GetPosition().Y));
            if (this.entryZone.Contains(wActorPoint))
            {
                // The selection changes only while isOpen is set and the point lies inside entryZone.
                this.level.SetSelectedIndex(this.targetIndex);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Draws the specified w sprite batch.
    /// </summary>
    /// <param name="aSpriteBatch">The w sprite batch.</param>
    public override void Draw( SpriteBatch aSpriteBatch )
    {
        // Base drawing comes first so the label is drawn over it.
        base.Draw(aSpriteBatch);
        if (this.isOpen)
        {
            // The light gray copy, one pixel up and left, goes first so the red text covers it and
            // it shows as an outline.
            aSpriteBatch.DrawString(Textures.Fonts[FontKey.Menu], this.text, new Vector2(this.textPosition.X - 1, this.textPosition.Y - 1), Color.LightGray);
            aSpriteBatch.DrawString(Textures.Fonts[FontKey.Menu], this.text, this.textPosition, Color.Red);
        }
        else
        {
            aSpriteBatch.DrawString(Textures.Fonts[FontKey.Menu], this.text, new Vector2(this.textPosition.X - 1, this.textPosition.Y - 1), Color.LightGray);
            // Without isOpen the same label is drawn in a darker red.
            aSpriteBatch.DrawString(Textures.Fonts[FontKey.Menu], this.text, this.textPosition, Color.DarkRed);
        }
    }
}
