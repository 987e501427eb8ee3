/*
 * Computes a convex hull by wrapping around the points. It starts at the point with the lowest Y
 * and keeps stepping to the point whose direction from the current one lies closest to the
 * previous step's direction, until it returns to the start. Fewer than 3 points are returned as
 * given.
 */
using Microsoft.Xna.Framework;
using System;

public static class GiftWrapHull
{
    public static Polygon ComputeHull(Polygon vertices)
    {
        if (vertices.Count < 3)
        {
            return vertices;
        }

        int[] indices = new int[vertices.Count];
        int count = 0;
        float minY = float.MaxValue;
        int start = vertices.Count;
        int i;
        for (i = 0; i < vertices.Count; i++)
        {
            if (vertices[i].Y < minY)
            {
                minY = vertices[i].Y;
                start = i;
            }
        }

        int current = start;
        int next = -1;
        float dirX = -1f;
        float dirY = 0f;
        float best, length;
        int j;
        float dx, dy, dot;
        while (next != start)
        {
            // -2 is below any dot product of unit vectors, so the first point with a direction
            // always becomes a candidate. Ties keep the earlier index.
            best = -2f;
            for (j = 0; j < vertices.Count; j++)
            {
                // A point on top of the current one has no direction, so it is never the next
                // one; this also skips the current point itself.
                if (vertices[j] != vertices[current])
                {
                    dx = vertices[j].X - vertices[current].X;
                    dy = vertices[j].Y - vertices[current].Y;
                    length = (float) Math.Sqrt(dx * dx + dy * dy);
                    dx /= length;
                    dy /= length;
                    dot = dx * dirX + dy * dirY;
                    if (dot > best)
                    {
                        best = dot;
                        next = j;
                    }
                }
            }

            indices[count++] = next;
            dirX = vertices[next].X - vertices[current].X;
            dirY = vertices[next].Y - vertices[current].Y;
            length = (float) Math.Sqrt(dirX * dirX + dirY * dirY);
            // A zero-length step would divide by zero; a length of 1 leaves the direction zero
            // instead.
            length = length == 0f ? 1f : length;
            dirX /= length;
            dirY /= length;
            current = next;
        }

        Polygon result = new Polygon(count);
        for (int k = 0; k < count; k++)
        {
            result.Add(vertices[indices[k]]);
        }

        return result;
    }
}
