using System;
using Microsoft.Xna.Framework;

/// <summary>
/// A controller that pushes bodies with Strength each Update, less with distance from Position:
/// full strength at Position, falling linearly to nothing at Reach.
/// </summary>
public abstract class Force : PhysicsEntity
{
    public ForceKind Kind;
    public Vector2 Position;
    public float Strength = 1f;
    public float Reach = float.MaxValue;
    /// <summary>
    /// When not 0, each push is scaled by a random factor up to Variation (at most 1).
    /// </summary>
    public float Variation;
    public Random Randomizer = new Random();

    protected Force() : base(EntityKind.Force)
    {
    }

    /// <summary>
    /// 1 - d / Reach for a body origin at distance d from Position, 0 at Reach or beyond (and for
    /// bodies the controller may not affect).
    /// </summary>
    public float GetDecay(Body body)
    {
        float distance = Vector2.Distance(body.Position, Position);
        if (!CanAffect(body) || distance >= Reach)
        {
            return 0f;
        }

        return 1f - distance / Reach;
    }

    public override void Update(float dt)
    {
        ApplyForce(dt, Strength);
    }

    public abstract void ApplyForce(float dt, float strength);
}
