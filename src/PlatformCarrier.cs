/*
 * A Bonus that keeps its position plus the Debug.GetWindowBounds origin equal to the sum taken at
 * construction, so it shifts opposite to the rectangle.
 */
using Microsoft.Xna.Framework;

sealed class PlatformCarrier : Bonus
{
    private Vector2 relativePoint;

    private Point spriteMapPosition;

    public PlatformCarrier(Context context, Vector2 position, Vector2 mapSize, int width)
        : base(context, position, mapSize, width)
    {
        var spriteRectangle = Debug.GetWindowBounds();
        this.relativePoint = new Vector2(spriteRectangle.X + position.X, spriteRectangle.Y + position.Y);
        this.spriteMapPosition = new Point(spriteRectangle.X, spriteRectangle.Y);
    }

    public override void Update(GameTime gameTime, InputState input)
    {
        var spriteRectangle = Debug.GetWindowBounds();
        // UpdatePosition runs only when the origin changes: built at X 50 with origin X 100, an
        // origin X of 130 places it at 20.
        if (spriteRectangle.X != this.spriteMapPosition.X || spriteRectangle.Y != this.spriteMapPosition.Y)
        {
            this.UpdatePosition(new Vector2(this.relativePoint.X - spriteRectangle.X, this.relativePoint.Y - spriteRectangle.Y));
            this.spriteMapPosition = new Point(spriteRectangle.X, spriteRectangle.Y);
        }
    }
}
