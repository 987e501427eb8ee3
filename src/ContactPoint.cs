using Microsoft.Xna.Framework;

/// <summary>
/// Solver data of one contact point: its offsets from the two centres of mass, the accumulated
/// normal and tangent impulses, and the effective masses along the normal and the tangent.
/// </summary>
public sealed class ContactPoint
{
    public Vector2 rA;
    public Vector2 rB;
    public float normalImpulse;
    public float tangentImpulse;
    public float normalMass;
    public float tangentMass;
}
