/*
 * A MovingPlatform that, while IsTracking is set, moves opposite to shifts of the
 * Debug.GetWindowBounds rectangle so its position plus the rectangle's origin stays constant.
 * While IsTracking is clear, it records that sum on each Update, so tracking starts from wherever
 * the platform is.
 */
using Microsoft.Xna.Framework;

sealed class CarriedPlatform : MovingPlatform
{
    private Vector2 relativePoint;

    private Point spriteMapPosition;

    public bool IsTracking;

    public CarriedPlatform(Context context, Vector2 position, Vector2 mapSize, int width, float height) 
        : base(context, position, mapSize, width, height)
    {
        var spriteRectangle = Debug.GetWindowBounds();
        this.relativePoint = new Vector2(spriteRectangle.X + position.X, spriteRectangle.Y + position.Y);
        this.spriteMapPosition = new Point(spriteRectangle.X, spriteRectangle.Y);
        this.IsTracking = false;
    }

    public override void Update(GameTime gameTime, InputState input)
    {
        if (this.IsTracking)
        {
            var spriteRectangle = Debug.GetWindowBounds();
            if (spriteRectangle.X != this.spriteMapPosition.X || spriteRectangle.Y != this.spriteMapPosition.Y)
            {
                // The new position is the stored sum minus the origin: with sum 150 and origin X
                // moving from 100 to 120, X goes from 50 to 30.
                var dif = new Vector2(this.relativePoint.X - spriteRectangle.X, this.relativePoint.Y - spriteRectangle.Y);
                this.UpdatePosition(dif);
                this.spriteMapPosition = new Point(spriteRectangle.X, spriteRectangle.Y);
            }
        }
        else
        {
            var spriteRectangle = Debug.GetWindowBounds();
            this.relativePoint = new Vector2(spriteRectangle.X + this.GetPosition().X, spriteRectangle.Y + this.GetPosition().Y);
            this.spriteMapPosition = new Point(spriteRectangle.X, spriteRectangle.Y);
        }
    }
}
