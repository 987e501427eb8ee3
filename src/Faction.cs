/// <summary>
/// Tag kept in a body's user data. The player's top body is value 0, which the code also reads as
/// Player and as default(Faction).
/// </summary>
public enum Faction
{
    PlayerBody,
    PlayerWheel,
    Enemy,
    OneWayPlatform,
    SolidPlatform,
    DropPlatform,
    ScreenDropPlatform,
    Walls,
    Player = PlayerBody
}
