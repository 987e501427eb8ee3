using Microsoft.Xna.Framework;

/// <summary>
/// Simplification of vertex outlines.
/// </summary>
public static class PolygonUtil
{
    /// <summary>
    /// Drops every vertex that lies on the line through its two neighbours, within tolerance (on
    /// twice the triangle area). A vertex is tested against the last one kept, so of a run of
    /// duplicates one stays. An outline that is all one line comes back empty; one of fewer than
    /// 3 vertices comes back unchanged.
    /// </summary>
    public static Polygon CollinearSimplify(Polygon vertices, float tolerance)
    {
        if (vertices.Count < 3)
        {
            return vertices;
        }

        Polygon result = new Polygon(vertices.Count);
        for (int i = 0; i < vertices.Count; i++)
        {
            Vector2 previous = result.Count > 0 ? result[result.Count - 1] : vertices[vertices.Count - 1];
            Vector2 current = vertices[i];
            Vector2 next = vertices[vertices.GetNextIndex(i)];
            float area = MathUtils.Area(ref previous, ref current, ref next);
            if (area > tolerance || area < -tolerance)
            {
                result.Add(current);
            }
        }

        return result;
    }
}
