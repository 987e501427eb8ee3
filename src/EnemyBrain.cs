using System;
using Microsoft.Xna.Framework;

/// <summary>
/// A patrol: a mark runs between two x bounds at a speed (display pixels per sixtieth of a
/// second) and rests at each end; PerformAction tells the body which way to roll to stay on the
/// mark, and to stay put (Down) while the mark rests.
/// </summary>
public sealed class EnemyBrain
{
    /// <summary>
    /// How near the mark (in pixels) counts as on it.
    /// </summary>
    private const float Reach = 5f;
    private float fromX;
    private float toX;
    private float speed;
    private float mark;
    private TimeSpan rest;
    private TimeSpan resting;

    public EnemyBrain(int fromX, int toX, int speed, TimeSpan rest)
    {
        this.fromX = fromX;
        this.toX = toX;
        this.speed = speed;
        this.mark = fromX;
        this.rest = rest;
        this.resting = TimeSpan.Zero;
    }

    public Direction PerformAction(GameTime gameTime, Vector2 position)
    {
        if (this.resting > TimeSpan.Zero)
        {
            this.resting -= gameTime.ElapsedGameTime;
            return Direction.Down;
        }
        float way = Math.Sign(this.toX - this.fromX);
        this.mark += way * this.speed * 60f * (float)gameTime.ElapsedGameTime.TotalSeconds;
        if ((this.toX - this.mark) * way <= 0f)
        {
            // The end is reached: rest there, then run back.
            this.mark = this.toX;
            this.toX = this.fromX;
            this.fromX = this.mark;
            this.resting = this.rest;
        }
        if (position.X < this.mark - Reach)
        {
            return Direction.Right;
        }
        if (position.X > this.mark + Reach)
        {
            return Direction.Left;
        }
        return Direction.None;
    }
}
