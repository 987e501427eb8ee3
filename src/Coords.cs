using Microsoft.Xna.Framework;

/// <summary>
/// Converts between display pixels and simulation units, both with +Y down. At 104 pixels a unit
/// the player's one jump impulse lifts it about 60 pixels, clear of the levels' 50-pixel solid
/// steps, while only a fall of more than about 85 pixels lands faster than the 4 units a second
/// that kills.
/// </summary>
public static class Coords
{
    public const float PixelsPerUnit = 104f;

    public static Vector2 ToDisplay(Vector2 simulation)
    {
        return simulation * PixelsPerUnit;
    }

    public static float ToDisplay(float simulation)
    {
        return simulation * PixelsPerUnit;
    }

    public static Vector2 ToSimulation(Vector2 display)
    {
        return display / PixelsPerUnit;
    }

    public static float ToSimulation(float display)
    {
        return display / PixelsPerUnit;
    }
}
