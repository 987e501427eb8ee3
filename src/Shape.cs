using Microsoft.Xna.Framework;

/// <summary>
/// A collision shape in body-local coordinates. Radius is a circle's radius, or the thin skin
/// around polygons, edges and chains.
/// </summary>
public abstract class Shape
{
    public ShapeType ShapeType;
    public float Radius;
    public float Density;

    public ShapeType GetShapeType()
    {
        return ShapeType;
    }

    public float GetRadius()
    {
        return Radius;
    }

    public float GetDensity()
    {
        return Density;
    }

    /// <summary>
    /// Number of parts that collide on their own: the edges of a chain, else 1.
    /// </summary>
    public abstract int GetChildCount();

    /// <summary>
    /// Whether a world point lies inside the shape placed by xf.
    /// </summary>
    public abstract bool TestPoint(ref BodyState xf, Vector2 point);

    /// <summary>
    /// Casts the world segment p1-p2 (up to maxFraction of it) against a child. On a hit, fraction
    /// is where along p1-p2 and normal is the world surface normal there.
    /// </summary>
    public abstract bool RayCast(out float fraction, out Vector2 normal, Vector2 p1, Vector2 p2, float maxFraction, ref BodyState xf, int childIndex);

    public abstract void ComputeAABB(out BoundsBox aabb, ref BodyState xf, int childIndex);

    /// <summary>
    /// Mass from Density and area, local centre of mass, and rotational inertia about the body
    /// origin. Edges and chains have none.
    /// </summary>
    public abstract void ComputeMass(out float mass, out Vector2 center, out float inertia);

    public abstract Shape Clone();
}
