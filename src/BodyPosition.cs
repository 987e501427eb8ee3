using Microsoft.Xna.Framework;

/// <summary>
/// A body's centre of mass and angle, which the solver and the joints move, about the local centre
/// of mass LocalCenter.
/// </summary>
public struct BodyPosition
{
    public Vector2 LocalCenter;
    public Vector2 Center;
    public float Angle;
}
