/*
 * A circle shape whose every query first carries the body-local centre Position into world space
 * through the body transform and then measures against Radius; it always reports a single child.
 */
using System;
using Microsoft.Xna.Framework;

/// <summary>
/// A solid circle of Radius about the body-local point Position.
/// </summary>
public class CircleShape : Shape
{
    public Vector2 Position;

    public CircleShape(float radius, float density)
    {
        ShapeType = ShapeType.Circle;
        Radius = radius;
        Density = density;
    }

    public override int GetChildCount()
    {
        return 1;
    }

    public override bool TestPoint(ref BodyState xf, Vector2 point)
    {
        // A point is inside, or on the rim, when its squared distance from the world centre is at
        // most Radius squared, so no square root is needed.
        Vector2 d = point - MathUtils.Multiply(ref xf, Position);
        return Vector2.Dot(d, d) <= Radius * Radius;
    }

    /// <summary>
    /// Solves |p1 + t (p2 - p1) - centre| = Radius for the smaller t. A segment starting inside
    /// reports no hit.
    /// </summary>
    public override bool RayCast(out float fraction, out Vector2 normal, Vector2 p1, Vector2 p2, float maxFraction, ref BodyState xf, int childIndex)
    {
        fraction = 0f;
        normal = Vector2.Zero;
        Vector2 s = p1 - MathUtils.Multiply(ref xf, Position);
        float b = Vector2.Dot(s, s) - Radius * Radius;
        Vector2 r = p2 - p1;
        float c = Vector2.Dot(s, r);
        float rr = Vector2.Dot(r, r);
        float sigma = c * c - rr * b;
        // A negative sigma means the line misses the circle, and an rr near zero means the segment
        // is too short to have a direction.
        if (sigma < 0f || rr < EngineFlags.Epsilon)
        {
            return false;
        }

        // Example: for a unit circle at the origin with p1 (-3, 0) and p2 (3, 0), b = 8, c = -18,
        // rr = 36, sigma = 36 and a = 12, so fraction = 1/3, giving a hit at (-1, 0) with normal
        // (-1, 0).
        float a = -(c + (float)Math.Sqrt(sigma));
        if (a < 0f || a > maxFraction * rr)
        {
            return false;
        }

        fraction = a / rr;
        normal = s + fraction * r;
        normal.Normalize();
        return true;
    }

    public override void ComputeAABB(out BoundsBox aabb, ref BodyState xf, int childIndex)
    {
        Vector2 p = MathUtils.Multiply(ref xf, Position);
        aabb = new BoundsBox(p - new Vector2(Radius, Radius), p + new Vector2(Radius, Radius));
    }

    public override void ComputeMass(out float mass, out Vector2 center, out float inertia)
    {
        mass = Density * MathHelper.Pi * Radius * Radius;
        center = Position;
        // Inertia is about the body origin: the disc's own term plus mass times the squared offset
        // of its centre.
        inertia = mass * (0.5f * Radius * Radius + Vector2.Dot(Position, Position));
    }

    public override Shape Clone()
    {
        CircleShape clone = new CircleShape(Radius, Density);
        clone.Position = Position;
        return clone;
    }
}
