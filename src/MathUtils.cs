using System;
using Microsoft.Xna.Framework;

/// <summary>
/// Vector and matrix helpers of the physics engine. Rotations and transforms map body-local
/// vectors to world vectors; the T forms map back.
/// </summary>
public static class MathUtils
{
    public static Vector2 Multiply(ref Scalar a, Vector2 v)
    {
        return new Vector2(a.Col1.X * v.X + a.Col2.X * v.Y, a.Col1.Y * v.X + a.Col2.Y * v.Y);
    }

    public static Vector2 MultiplyT(ref Scalar a, Vector2 v)
    {
        return new Vector2(Vector2.Dot(v, a.Col1), Vector2.Dot(v, a.Col2));
    }

    /// <summary>
    /// Body-local point to world point.
    /// </summary>
    public static Vector2 Multiply(ref BodyState t, Vector2 v)
    {
        return t.Position + Multiply(ref t.Rotation, v);
    }

    /// <summary>
    /// World point to body-local point.
    /// </summary>
    public static Vector2 MultiplyT(ref BodyState t, Vector2 v)
    {
        return MultiplyT(ref t.Rotation, v - t.Position);
    }

    public static float Cross(Vector2 a, Vector2 b)
    {
        return a.X * b.Y - a.Y * b.X;
    }

    /// <summary>
    /// a turned a quarter counter-clockwise (in math axes) and scaled by s.
    /// </summary>
    public static Vector2 Cross(float s, Vector2 a)
    {
        return new Vector2(-s * a.Y, s * a.X);
    }

    /// <summary>
    /// a turned a quarter clockwise (in math axes) and scaled by s; an edge's outward normal on a
    /// counter-clockwise polygon.
    /// </summary>
    public static Vector2 Cross(Vector2 a, float s)
    {
        return new Vector2(s * a.Y, -s * a.X);
    }

    public static float Clamp(float value, float low, float high)
    {
        return Math.Max(low, Math.Min(value, high));
    }

    public static bool FloatEquals(float a, float b)
    {
        return Math.Abs(a - b) <= EngineFlags.Epsilon;
    }

    /// <summary>
    /// Twice the signed area of triangle a, b, c: positive when c lies left of the line from a to
    /// b (a counter-clockwise turn in math axes), negative when right, zero when collinear.
    /// </summary>
    public static float Area(ref Vector2 a, ref Vector2 b, ref Vector2 c)
    {
        return a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y);
    }

    /// <summary>
    /// Area with the points passed by value.
    /// </summary>
    public static float Area(Vector2 a, Vector2 b, Vector2 c)
    {
        return Area(ref a, ref b, ref c);
    }
}
