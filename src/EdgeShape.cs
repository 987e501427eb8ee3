/*
 * The segment shape of the physics engine: its bounding box, ray cast and zero mass, with point
 * tests that always miss because a segment encloses no area. The ray cast works in the body's
 * local frame. It brings the ray into that frame, solves against the edge's line, and rotates the
 * normal back into the world.
 */
using Microsoft.Xna.Framework;

/// <summary>
/// A line segment from Vertex1 to Vertex2 that collides on both sides. It has no mass.
/// </summary>
public class EdgeShape : Shape
{
    public Vector2 Vertex1;
    public Vector2 Vertex2;

    /// <summary>
    /// Radius is the polygon skin, which ComputeAABB adds on every side of the box.
    /// </summary>
    public EdgeShape()
    {
        ShapeType = ShapeType.Edge;
        Radius = EngineFlags.PolygonRadius;
    }

    public EdgeShape(Vector2 v1, Vector2 v2) : this()
    {
        Set(v1, v2);
    }

    public void Set(Vector2 v1, Vector2 v2)
    {
        Vertex1 = v1;
        Vertex2 = v2;
    }

    public override int GetChildCount()
    {
        return 1;
    }

    public override bool TestPoint(ref BodyState xf, Vector2 point)
    {
        // A segment has no inside, so no point can lie within it.
        return false;
    }

    /// <summary>
    /// Meets the segment's line with the edge's line, then keeps the hit only if it lies on both.
    /// The normal faces the side the cast came from.
    /// </summary>
    public override bool RayCast(out float fraction, out Vector2 normal, Vector2 p1, Vector2 p2, float maxFraction, ref BodyState xf, int childIndex)
    {
        fraction = 0f;
        normal = Vector2.Zero;
        // Both ray ends are taken into the edge's local frame. A rigid transform keeps
        // proportions, so the fraction along the ray is the same in world space.
        Vector2 start = MathUtils.MultiplyT(ref xf, p1);
        Vector2 d = MathUtils.MultiplyT(ref xf, p2) - start;
        Vector2 e = Vertex2 - Vertex1;
        Vector2 n = MathUtils.Cross(e, 1f);
        n.Normalize();
        float numerator = Vector2.Dot(n, Vertex1 - start);
        float denominator = Vector2.Dot(n, d);
        // A zero denominator means the ray runs parallel to the edge's line, so there is no hit.
        if (denominator == 0f)
        {
            return false;
        }

        // Here t is the fraction along the ray. For example, a ray from (0,-1) to (0,1) against an
        // edge from (-1,0) to (1,0) gives t = 0.5, the midpoint of the ray.
        float t = numerator / denominator;
        float ee = Vector2.Dot(e, e);
        if (t < 0f || t > maxFraction || ee == 0f)
        {
            return false;
        }

        // The value s projects the hit point onto the edge, with 0 at Vertex1 and 1 at Vertex2; in
        // the example above, s = 0.5. Values outside 0 to 1 hit the line but miss the segment.
        float s = Vector2.Dot(start + t * d - Vertex1, e) / ee;
        if (s < 0f || s > 1f)
        {
            return false;
        }

        fraction = t;
        // The normal is a direction, so only the body's rotation is applied and not its position.
        normal = MathUtils.Multiply(ref xf.Rotation, numerator > 0f ? -n : n);
        return true;
    }

    public override void ComputeAABB(out BoundsBox aabb, ref BodyState xf, int childIndex)
    {
        Vector2 v1 = MathUtils.Multiply(ref xf, Vertex1);
        Vector2 v2 = MathUtils.Multiply(ref xf, Vertex2);
        Vector2 skin = new Vector2(Radius, Radius);
        aabb = new BoundsBox(Vector2.Min(v1, v2) - skin, Vector2.Max(v1, v2) + skin);
    }

    public override void ComputeMass(out float mass, out Vector2 center, out float inertia)
    {
        mass = 0f;
        // The center is the segment's midpoint, even though the mass is zero.
        center = 0.5f * (Vertex1 + Vertex2);
        inertia = 0f;
    }

    public override Shape Clone()
    {
        // Radius and Density are copied after construction, because the constructor resets Radius
        // to the default skin.
        EdgeShape clone = new EdgeShape(Vertex1, Vertex2);
        clone.Radius = Radius;
        clone.Density = Density;
        return clone;
    }
}
