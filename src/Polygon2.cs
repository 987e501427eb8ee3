using Microsoft.Xna.Framework;

/// <summary>
/// A convex polygon shape. Vertices are kept counter-clockwise (math axes) with the outward unit
/// normal of edge i (vertex i to i+1) in Normals[i].
/// </summary>
public class Polygon2 : Shape
{
    public Polygon Vertices = new Polygon();
    public Polygon Normals = new Polygon();
    public Vector2 Centroid;

    public Polygon2(float density)
    {
        ShapeType = ShapeType.Polygon;
        Radius = EngineFlags.PolygonRadius;
        Density = density;
    }

    public Polygon2(Polygon vertices, float density) : this(density)
    {
        Set(vertices);
    }

    /// <summary>
    /// Copies a convex outline of either winding.
    /// </summary>
    public void Set(Polygon vertices)
    {
        Vertices = new Polygon(vertices);
        Vertices.ForceCounterClockWise();
        Normals = new Polygon(Vertices.Count);
        for (int i = 0; i < Vertices.Count; i++)
        {
            Vector2 edge = Vertices[Vertices.GetNextIndex(i)] - Vertices[i];
            Vector2 normal = MathUtils.Cross(edge, 1f);
            normal.Normalize();
            Normals.Add(normal);
        }

        Centroid = Vertices.GetCentroid();
    }

    public void SetAsBox(float hx, float hy)
    {
        Polygon box = new Polygon(4);
        box.Add(new Vector2(-hx, -hy));
        box.Add(new Vector2(hx, -hy));
        box.Add(new Vector2(hx, hy));
        box.Add(new Vector2(-hx, hy));
        Set(box);
    }

    /// <summary>
    /// A box centred on center, turned by angle.
    /// </summary>
    public void SetAsBox(float hx, float hy, Vector2 center, float angle)
    {
        SetAsBox(hx, hy);
        Scalar rotation = new Scalar(angle);
        BodyState xf = new BodyState(center, ref rotation);
        for (int i = 0; i < Vertices.Count; i++)
        {
            Vertices[i] = MathUtils.Multiply(ref xf, Vertices[i]);
            Normals[i] = MathUtils.Multiply(ref rotation, Normals[i]);
        }

        Centroid = center;
    }

    public override int GetChildCount()
    {
        return 1;
    }

    public override bool TestPoint(ref BodyState xf, Vector2 point)
    {
        Vector2 local = MathUtils.MultiplyT(ref xf, point);
        for (int i = 0; i < Vertices.Count; i++)
        {
            if (Vector2.Dot(Normals[i], local - Vertices[i]) > 0f)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Clips the segment against each edge's half-plane. A segment starting inside reports no hit.
    /// </summary>
    public override bool RayCast(out float fraction, out Vector2 normal, Vector2 p1, Vector2 p2, float maxFraction, ref BodyState xf, int childIndex)
    {
        fraction = 0f;
        normal = Vector2.Zero;
        Vector2 start = MathUtils.MultiplyT(ref xf, p1);
        Vector2 d = MathUtils.MultiplyT(ref xf, p2) - start;
        float lower = 0f;
        float upper = maxFraction;
        int index = -1;
        for (int i = 0; i < Vertices.Count; i++)
        {
            // The segment point start + t * d is inside edge i's half-plane while
            // t * denominator <= numerator.
            float numerator = Vector2.Dot(Normals[i], Vertices[i] - start);
            float denominator = Vector2.Dot(Normals[i], d);
            if (denominator == 0f)
            {
                if (numerator < 0f)
                {
                    return false;
                }
            }
            else if (denominator < 0f && numerator < lower * denominator)
            {
                lower = numerator / denominator;
                index = i;
            }
            else if (denominator > 0f && numerator < upper * denominator)
            {
                upper = numerator / denominator;
            }

            if (upper < lower)
            {
                return false;
            }
        }

        if (index < 0)
        {
            return false;
        }

        fraction = lower;
        normal = MathUtils.Multiply(ref xf.Rotation, Normals[index]);
        return true;
    }

    public override void ComputeAABB(out BoundsBox aabb, ref BodyState xf, int childIndex)
    {
        Vector2 lower = MathUtils.Multiply(ref xf, Vertices[0]);
        Vector2 upper = lower;
        for (int i = 1; i < Vertices.Count; i++)
        {
            Vector2 v = MathUtils.Multiply(ref xf, Vertices[i]);
            lower = Vector2.Min(lower, v);
            upper = Vector2.Max(upper, v);
        }

        Vector2 skin = new Vector2(Radius, Radius);
        aabb = new BoundsBox(lower - skin, upper + skin);
    }

    /// <summary>
    /// Sums the triangles fanned from vertex 0. Each triangle's inertia about vertex 0 is then moved
    /// to the body origin through the centre of mass.
    /// </summary>
    public override void ComputeMass(out float mass, out Vector2 center, out float inertia)
    {
        Vector2 s = Vertices[0];
        float area = 0f;
        float i0 = 0f;
        Vector2 c = Vector2.Zero;
        for (int i = 1; i + 1 < Vertices.Count; i++)
        {
            Vector2 e1 = Vertices[i] - s;
            Vector2 e2 = Vertices[i + 1] - s;
            float cross = MathUtils.Cross(e1, e2);
            float triangleArea = 0.5f * cross;
            area += triangleArea;
            c += triangleArea / 3f * (e1 + e2);
            float intX2 = e1.X * e1.X + e2.X * e1.X + e2.X * e2.X;
            float intY2 = e1.Y * e1.Y + e2.Y * e1.Y + e2.Y * e2.Y;
            i0 += cross / 12f * (intX2 + intY2);
        }

        mass = Density * area;
        c /= area;
        center = c + s;
        // i0 is about vertex 0; shift to the centre of mass, then to the body origin.
        inertia = Density * i0 + mass * (Vector2.Dot(center, center) - Vector2.Dot(c, c));
    }

    public override Shape Clone()
    {
        Polygon2 clone = new Polygon2(Density);
        clone.Radius = Radius;
        clone.Vertices = new Polygon(Vertices);
        clone.Normals = new Polygon(Normals);
        clone.Centroid = Centroid;
        return clone;
    }
}
