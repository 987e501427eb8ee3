/*
 * A Bonus that keeps a fixed distance from the viewport's right and bottom edges, recomputing its
 * position every Update.
 */
using Microsoft.Xna.Framework;

sealed class ScreenRelativeMover : Bonus
{
    private Vector2 screenEdgeRelativePoint;

    public ScreenRelativeMover(Context context, Vector2 position, Vector2 mapSize, int width)
        : base(context, position, mapSize, width)
    {
        // Built at X 700 in an 800-wide viewport, the stored distance is 100, so a 1024-wide
        // viewport puts it at 924.
        this.screenEdgeRelativePoint = new Vector2(Display.Viewport.Width - position.X, Display.Viewport.Height - position.Y);
    }

    public override void Update(GameTime gameTime, InputState input)
    {
        this.UpdatePosition(new Vector2(Display.Viewport.Width - this.screenEdgeRelativePoint.X, Display.Viewport.Height - this.screenEdgeRelativePoint.Y));
    }
}
