using Microsoft.Xna.Framework;

/// <summary>
/// A static solid platform or floor, tagged SolidPlatform so the player's landing checks count it
/// as ground.
/// </summary>
public class Bonus : Hazard
{
    public Bonus(Context world, Vector2 position, Vector2 tileSize, int tileCount)
        : base(world, position, tileSize, tileCount, BodyType.Static)
    {
        this.GetBody().SetUserData(Faction.SolidPlatform);
    }
}
