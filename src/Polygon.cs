using System.Collections.Generic;
using Microsoft.Xna.Framework;

/// <summary>
/// A list of vertices forming a closed outline; the last vertex joins the first. Winding is
/// counted in math axes (+Y up): counter-clockwise there is clockwise on screen.
/// </summary>
public class Polygon : List<Vector2>
{
    public Polygon()
    {
    }

    public Polygon(int capacity) : base(capacity)
    {
    }

    public Polygon(IEnumerable<Vector2> vertices) : base(vertices)
    {
    }

    public int GetNextIndex(int index)
    {
        return index + 1 < Count ? index + 1 : 0;
    }

    /// <summary>
    /// Signed area: positive when counter-clockwise, negative when clockwise.
    /// </summary>
    public float GetArea()
    {
        float area = 0f;
        for (int i = 0; i < Count; i++)
        {
            area += MathUtils.Cross(this[i], this[GetNextIndex(i)]);
        }

        return area / 2f;
    }

    /// <summary>
    /// Centre of the enclosed area, for either winding. Zero area gives NaN.
    /// </summary>
    public Vector2 GetCentroid()
    {
        Vector2 center = Vector2.Zero;
        float area = 0f;
        for (int i = 0; i < Count; i++)
        {
            Vector2 a = this[i];
            Vector2 b = this[GetNextIndex(i)];
            float cross = MathUtils.Cross(a, b);
            area += cross;
            center += cross * (a + b);
        }

        return center / (3f * area);
    }

    public bool IsCounterClockWise()
    {
        return Count < 3 || GetArea() > 0f;
    }

    /// <summary>
    /// Reverses the order when the outline is clockwise.
    /// </summary>
    public void ForceCounterClockWise()
    {
        if (!IsCounterClockWise())
        {
            Reverse();
        }
    }
}
