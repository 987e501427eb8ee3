using Microsoft.Xna.Framework;

/// <summary>
/// Class ViewportTracker.
/// </summary>
public sealed class ViewportTracker : Lever
{
    /// <summary>
    /// The original location: bounds plus the window location
    /// </summary>
    private Vector2 originalLocation;

    /// <summary>
    /// The previous window location
    /// </summary>
    private Point previousCamLocation;

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewportTracker"/> class.
    /// </summary>
    /// <param name="origin">The origin.</param>
    /// <param name="level">The level.</param>
    public ViewportTracker( Point origin, Level level ) : base(origin, level)
    {
        var wCurrentCamLocationSquare = Debug.GetWindowBounds();

        // The rule kept here is that bounds plus the camera location always equals
        // originalLocation.
        this.originalLocation = new Vector2(wCurrentCamLocationSquare.X + this.bounds.X, wCurrentCamLocationSquare.Y + this.bounds.Y);
        this.previousCamLocation = new Point(wCurrentCamLocationSquare.X, wCurrentCamLocationSquare.Y);
    }

    /// <summary>
    /// Updates the position.
    /// </summary>
    /// <param name="gameTime">The game time.</param>
    /// <param name="input">The input state.</param>
    public override void Update( GameTime gameTime, InputState input )
    {
        var wCurrentCamLocationSquare = Debug.GetWindowBounds();
        // Bounds and zones are recomputed only when the camera has moved.
        if (wCurrentCamLocationSquare.X != this.previousCamLocation.X || wCurrentCamLocationSquare.Y != this.previousCamLocation.Y)
        {
            // E.g. camera (100,0) with bounds (20,30) stores (120,30); with the camera at (150,0),
            // bounds become (-30,30).
            this.bounds.X = (int) this.originalLocation.X - wCurrentCamLocationSquare.X;
            this.bounds.Y = (int) this.originalLocation.Y - wCurrentCamLocationSquare.Y;
            this.previousCamLocation = new Point(wCurrentCamLocationSquare.X, wCurrentCamLocationSquare.Y);
            // Both 10x10 zones sit 16 pixels down, at the left edge and 35 pixels in, so they must
            // follow the new bounds.
            this.rightZone = new Rectangle(this.bounds.X + 35, this.bounds.Y + 16, 10, 10);
            this.leftZone = new Rectangle(this.bounds.X, this.bounds.Y + 16, 10, 10);
        }
    }
}
