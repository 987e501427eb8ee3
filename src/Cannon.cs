using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A block of tiles that, while the player is active, fires rate shots a minute at the player's
/// position. Neither the block nor its shots collide with anything; a shot that touches the player
/// kills it, and a shot is removed once it hits or leaves the level.
/// </summary>
public sealed class Cannon : Hazard
{
    /// <summary>
    /// Shot speed in display pixels per second, about the player's rolling speed.
    /// </summary>
    private const float ShotSpeed = 100f;
    private Context world;
    private Level level;
    private TimeSpan interval;
    private TimeSpan elapsed;
    private Vector2 shotSize;
    private Dictionary<Hazard, Vector2> shots = new Dictionary<Hazard, Vector2>();

    public Cannon(Context world, Vector2 position, Vector2 tileSize, int tileCount, int rate, Level level)
        : base(world, position, tileSize, tileCount, BodyType.Static)
    {
        this.world = world;
        this.level = level;
        this.interval = TimeSpan.FromSeconds(60d / rate);
        this.elapsed = TimeSpan.Zero;
        this.shotSize = tileSize / 2f;
        Ghost(this);
    }

    /// <summary>
    /// A body with no collision category and an empty mask passes through everything.
    /// </summary>
    private static void Ghost(Hazard hazard)
    {
        hazard.GetBody().SetCollisionCategories((SortKey)0);
        hazard.GetBody().SetCollidesWith((SortKey)0);
    }

    public override void Update(GameTime gameTime, InputState input)
    {
        Actor player = this.level.GetPlayer();
        bool live = player != null && player.IsActive() && !player.IsCrashed();
        float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
        if (live)
        {
            this.elapsed += gameTime.ElapsedGameTime;
            if (this.elapsed > this.interval)
            {
                this.elapsed = TimeSpan.Zero;
                Vector2 heading = Coords.ToDisplay(player.GetTopBody().GetPosition()) - this.GetPosition();
                Hazard shot = new Hazard(this.world, this.GetPosition(), this.shotSize, 1, BodyType.Static);
                Ghost(shot);
                this.shots.Add(shot, heading == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(heading) * ShotSpeed);
            }
        }
        foreach (Hazard shot in new List<Hazard>(this.shots.Keys))
        {
            shot.UpdatePosition(shot.GetPosition() + this.shots[shot] * seconds);
            Rectangle area = new Rectangle((int)(shot.GetPosition().X - shot.GetSize().X / 2f), (int)(shot.GetPosition().Y - shot.GetSize().Y / 2f), (int)shot.GetSize().X, (int)shot.GetSize().Y);
            bool hit = live && area.Intersects(PlayerArea(player));
            if (hit)
            {
                this.level.ScheduleLevelChange(1, EventKind.Killed);
            }
            if (hit || !this.level.GetScreenBounds().Intersects(area))
            {
                this.shots.Remove(shot);
                this.level.ScheduleRemoval(shot);
            }
        }
    }

    /// <summary>
    /// The player's outline: the wheel's half length either side, from the top of the upper box
    /// (two half lengths above its centre) to the bottom of the wheel.
    /// </summary>
    private static Rectangle PlayerArea(Actor player)
    {
        Vector2 top = Coords.ToDisplay(player.GetTopBody().GetPosition());
        Vector2 wheel = Coords.ToDisplay(player.GetBottomBody().GetPosition());
        float half = player.GetHalfLength();
        return new Rectangle((int)(top.X - half), (int)(top.Y - 2f * half), (int)(2f * half), (int)(wheel.Y - top.Y + 3f * half));
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        base.Draw(spriteBatch);
        foreach (Hazard shot in this.shots.Keys)
        {
            shot.Draw(spriteBatch);
        }
    }
}
