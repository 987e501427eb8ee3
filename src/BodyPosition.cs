using System;
using Microsoft.Xna.Framework;

/// <summary>
/// A body's motion over one step: the centre of mass and angle at the start (Center0, Angle0) and
/// now (Center, Angle), about the local centre of mass LocalCenter.
/// </summary>
public struct BodyPosition
{
    public Vector2 LocalCenter;
    public Vector2 Center0;
    public Vector2 Center;
    public float Angle0;
    public float Angle;
    /// <summary>
    /// Fraction of the step that Center0 and Angle0 stand for.
    /// </summary>
    public float Alpha0;

    /// <summary>
    /// The transform at beta in [0, 1] between the start (0) and now (1), with its position moved
    /// back from the centre of mass to the body origin.
    /// </summary>
    public void GetTransform(out BodyState xf, float beta)
    {
        xf = new BodyState();
        xf.Position = (1f - beta) * Center0 + beta * Center;
        xf.Rotation.Set((1f - beta) * Angle0 + beta * Angle);
        xf.Position -= MathUtils.Multiply(ref xf.Rotation, LocalCenter);
    }

    /// <summary>
    /// Moves the start of the sweep forward to time alpha.
    /// </summary>
    public void Advance(float alpha)
    {
        float beta = (alpha - Alpha0) / (1f - Alpha0);
        Center0 += beta * (Center - Center0);
        Angle0 += beta * (Angle - Angle0);
        Alpha0 = alpha;
    }

    /// <summary>
    /// Brings Angle0 into [0, 2 pi) and shifts Angle by the same whole turns.
    /// </summary>
    public void Normalize()
    {
        float twoPi = 2f * MathHelper.Pi;
        float d = twoPi * (float)Math.Floor(Angle0 / twoPi);
        Angle0 -= d;
        Angle -= d;
    }
}
