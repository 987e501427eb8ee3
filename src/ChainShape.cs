using Microsoft.Xna.Framework;

/// <summary>
/// A chain of edges through Vertices, open or closed into a loop (the last vertex joined to the
/// first). Each edge is a child that collides on its own, on both sides. It has no mass.
/// </summary>
public class ChainShape : Shape
{
    public Polygon Vertices;
    public bool Loop;

    public ChainShape(Polygon vertices, bool loop)
    {
        ShapeType = ShapeType.Chain;
        Radius = EngineFlags.PolygonRadius;
        Vertices = new Polygon(vertices);
        Loop = loop;
    }

    public override int GetChildCount()
    {
        return Loop ? Vertices.Count : Vertices.Count - 1;
    }

    /// <summary>
    /// Fills edge with child index: vertex index to the next one, wrapping on a loop.
    /// </summary>
    public void GetChildEdge(ref EdgeShape edge, int index)
    {
        if (edge == null)
        {
            edge = new EdgeShape();
        }

        edge.Radius = Radius;
        edge.Set(Vertices[index], Vertices[Vertices.GetNextIndex(index)]);
    }

    public override bool TestPoint(ref BodyState xf, Vector2 point)
    {
        return false;
    }

    public override bool RayCast(out float fraction, out Vector2 normal, Vector2 p1, Vector2 p2, float maxFraction, ref BodyState xf, int childIndex)
    {
        EdgeShape edge = null;
        GetChildEdge(ref edge, childIndex);
        return edge.RayCast(out fraction, out normal, p1, p2, maxFraction, ref xf, 0);
    }

    public override void ComputeAABB(out BoundsBox aabb, ref BodyState xf, int childIndex)
    {
        EdgeShape edge = null;
        GetChildEdge(ref edge, childIndex);
        edge.ComputeAABB(out aabb, ref xf, 0);
    }

    public override void ComputeMass(out float mass, out Vector2 center, out float inertia)
    {
        mass = 0f;
        center = Vector2.Zero;
        inertia = 0f;
    }

    public override Shape Clone()
    {
        ChainShape clone = new ChainShape(Vertices, Loop);
        clone.Radius = Radius;
        clone.Density = Density;
        return clone;
    }
}
