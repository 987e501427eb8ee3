using Microsoft.Xna.Framework;

/// <summary>
/// An axis-aligned box from Min to Max. Quadrants are numbered as in math axes: the first is
/// towards +X +Y, then counter-clockwise.
/// </summary>
public struct BoundsBox
{
    public Vector2 Min;
    public Vector2 Max;

    public BoundsBox(Vector2 min, Vector2 max)
    {
        Min = min;
        Max = max;
    }

    public Vector2 Center
    {
        get { return 0.5f * (Min + Max); }
    }

    /// <summary>
    /// Whether other lies wholly inside this box; shared borders count as inside.
    /// </summary>
    public bool Contains(ref BoundsBox other)
    {
        return Min.X <= other.Min.X && Min.Y <= other.Min.Y && other.Max.X <= Max.X && other.Max.Y <= Max.Y;
    }

    /// <summary>
    /// Whether the boxes overlap; boxes that only touch count.
    /// </summary>
    public static bool Intersects(ref BoundsBox a, ref BoundsBox b)
    {
        return a.Min.X <= b.Max.X && b.Min.X <= a.Max.X && a.Min.Y <= b.Max.Y && b.Min.Y <= a.Max.Y;
    }

    public static bool Intersects(BoundsBox a, BoundsBox b)
    {
        return Intersects(ref a, ref b);
    }

    public BoundsBox FirstQuadrant()
    {
        return new BoundsBox(Center, Max);
    }

    public BoundsBox SecondQuadrant()
    {
        Vector2 center = Center;
        return new BoundsBox(new Vector2(Min.X, center.Y), new Vector2(center.X, Max.Y));
    }

    public BoundsBox ThirdQuadrant()
    {
        return new BoundsBox(Min, Center);
    }

    public BoundsBox FourthQuadrant()
    {
        Vector2 center = Center;
        return new BoundsBox(new Vector2(center.X, Min.Y), new Vector2(Max.X, center.Y));
    }

    /// <summary>
    /// The four corners, counter-clockwise from Min.
    /// </summary>
    public Vector2[] GetCorners()
    {
        return new Vector2[] { Min, new Vector2(Max.X, Min.Y), Max, new Vector2(Min.X, Max.Y) };
    }

    /// <summary>
    /// The corners as an outline.
    /// </summary>
    public Polygon GetVertices()
    {
        return new Polygon(GetCorners());
    }

    /// <summary>
    /// Whether two placed shapes touch (within their skins), through the narrow phase. Pairs of
    /// edges or chains never do.
    /// </summary>
    public static bool TestOverlap(Shape shapeA, int indexA, Shape shapeB, int indexB, ref BodyState xfA, ref BodyState xfB)
    {
        shapeA = GetChild(shapeA, indexA);
        shapeB = GetChild(shapeB, indexB);
        // The narrow phase takes an edge before a polygon before a circle.
        if (Rank(shapeA) > Rank(shapeB))
        {
            return TestOverlap(shapeB, 0, shapeA, 0, ref xfB, ref xfA);
        }

        ContactInfo manifold = new ContactInfo();
        if (shapeA is Polygon2 && shapeB is Polygon2)
        {
            Narrowphase.Collide(ref manifold, (Polygon2)shapeA, ref xfA, (Polygon2)shapeB, ref xfB);
        }
        else if (shapeA is Polygon2 && shapeB is CircleShape)
        {
            Narrowphase.Collide(ref manifold, (Polygon2)shapeA, ref xfA, (CircleShape)shapeB, ref xfB);
        }
        else if (shapeA is EdgeShape && shapeB is CircleShape)
        {
            Narrowphase.Collide(ref manifold, (EdgeShape)shapeA, ref xfA, (CircleShape)shapeB, ref xfB);
        }
        else if (shapeA is EdgeShape && shapeB is Polygon2)
        {
            Narrowphase.Collide(ref manifold, (EdgeShape)shapeA, ref xfA, (Polygon2)shapeB, ref xfB);
        }
        else if (shapeA is CircleShape && shapeB is CircleShape)
        {
            Narrowphase.Collide(ref manifold, (CircleShape)shapeA, ref xfA, (CircleShape)shapeB, ref xfB);
        }

        return manifold.pointCount > 0;
    }

    private static int Rank(Shape shape)
    {
        return shape is EdgeShape ? 0 : shape is Polygon2 ? 1 : 2;
    }

    private static Shape GetChild(Shape shape, int index)
    {
        ChainShape chain = shape as ChainShape;
        if (chain == null)
        {
            return shape;
        }

        EdgeShape edge = null;
        chain.GetChildEdge(ref edge, index);
        return edge;
    }
}
