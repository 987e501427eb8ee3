using Microsoft.Xna.Framework;

/// <summary>
/// One contact point. localPoint is in the frame of the shape that does not hold the reference
/// face (for circles, the centre of B). The impulses are kept for warm starting.
/// </summary>
public struct ManifoldPoint
{
    public Vector2 localPoint;
    public float normalImpulse;
    public float tangentImpulse;
    public ContactID id;
}
