using Microsoft.Xna.Framework;

/// <summary>
/// Converts between display pixels and simulation units: 100 pixels are one unit, both with +Y
/// down.
/// </summary>
public static class Coords
{
    public const float PixelsPerUnit = 100f;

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
