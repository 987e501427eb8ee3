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
    /// <param name="menu">The level.</param>
    /// <param name="aColumn">The target index.</param>
    /// <param name="text">The text.</param>
    public SignPost( Point origin, Level menu, int aColumn, string text ) : base(origin, menu)
    {
        this.targetIndex = aColumn;
        this.text = text;
        var wTextSize = Textures.Fonts[FontKey.Menu].MeasureString(text);
        // Centres the text over avc and puts its bottom 5 pixels above avc's top edge; e.g. text
        // 40 wide with avc.Center.X 100 gives X 80.
        this.textPosition = new Vector2(this.avc.Center.X - (wTextSize.X / 2), this.avc.Y - 5 - (int) wTextSize.Y);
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
    /// <param name="aMouse">The actor.</param>
    /// <returns><c>true</c> if the actor touched the sign, <c>false</c> otherwise.</returns>
    public override bool HandleCollisionWith( Actor aMouse )
    {
        if (this.avh)
        {
            // The top body's position is converted with Coords.ToDisplay and truncated to int before the
            // hit test against avd.
            var wMousePoint = new Point((int) Coords.ToDisplay(aMouse.GetTopBody().GetPosition().X), (int) Coords.ToDisplay(aMouse.GetTopBody().GetPosition().Y));
            if (this.avd.Contains(wMousePoint))
            {
                // The selection changes only while avh is set and the point lies inside avd.
                this.avg.SetSelectedIndex(this.targetIndex);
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
        if (this.avh)
        {
            // The light gray copy, one pixel up and left, goes first so the red text covers it and
            // it shows as an outline.
            aSpriteBatch.DrawString(Textures.Fonts[FontKey.Menu], this.text, new Vector2(this.textPosition.X - 1, this.textPosition.Y - 1), Color.LightGray);
            aSpriteBatch.DrawString(Textures.Fonts[FontKey.Menu], this.text, this.textPosition, Color.Red);
        }
        else
        {
            aSpriteBatch.DrawString(Textures.Fonts[FontKey.Menu], this.text, new Vector2(this.textPosition.X - 1, this.textPosition.Y - 1), Color.LightGray);
            // Without avh the same label is drawn in a darker red.
            aSpriteBatch.DrawString(Textures.Fonts[FontKey.Menu], this.text, this.textPosition, Color.DarkRed);
        }
    }
}
