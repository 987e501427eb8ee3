using Microsoft.Xna.Framework;

/// <summary>
/// A static jump-through platform, tagged OneWayPlatform: Level.HandleCollision lets the player
/// pass it from below and stand on it from above.
/// </summary>
public class MovingPlatform : Hazard
{
    public MovingPlatform(Context world, Vector2 position, Vector2 tileSize, int tileCount, float playerSize)
        : base(world, position, tileSize, tileCount, BodyType.Static)
    {
        this.GetBody().SetUserData(Faction.OneWayPlatform);
    }
}
