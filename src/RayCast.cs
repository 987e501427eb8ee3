using Microsoft.Xna.Framework;

/// <summary>
/// A ray cast query: the segment from Start towards End, up to MaxFraction of its length.
/// </summary>
public struct RayCast
{
    public Vector2 Start;
    public Vector2 End;
    public float MaxFraction;
}
