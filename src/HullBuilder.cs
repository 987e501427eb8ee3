/*
 * Builds a convex hull in one pass over the points in their given order. The hull is kept in a
 * circular deque of Count + 1 slots, whose two ends, bottom and top, hold the same latest point.
 * The first three points seed it counter-clockwise, or a collinear start is stretched until a
 * point leaves the line. Each later point strictly left of both end edges is inside and skipped;
 * otherwise each end pops vertices the point does not turn left from, then pushes the point.
 */
using Microsoft.Xna.Framework;
using System;

public static class HullBuilder
{
    public static Polygon BuildHull(Polygon vertices)
    {
        if (vertices.Count < 3)
        {
            return vertices;
        }

        Vector2[] deque = new Vector2[vertices.Count + 1];
        int bottom = 3;
        int top = 0;
        float area = MathUtils.Area(vertices[0], vertices[1], vertices[2]);
        int beforeBottom, afterTop, i;
        int start = 3;
        Vector2 point;
        // With (0,0), (1,0), (2,0), (3,1), the first area is 0, so the deque is p0, p2, p0 with
        // bottom 2. The point (3,1) has a nonzero area, which ends the run with start 3.
        if (area == 0f)
        {
            deque[0] = vertices[0];
            deque[1] = vertices[2];
            deque[2] = vertices[0];
            bottom = 2;
            while (start < vertices.Count)
            {
                point = vertices[start];
                if (MathUtils.Area(ref deque[0], ref deque[1], ref point) != 0f)
                {
                    break;
                }

                deque[1] = vertices[start];
                start++;
            }
        }
        else
        {
            deque[0] = deque[3] = vertices[2];
            if (area > 0f)
            {
                deque[1] = vertices[0];
                deque[2] = vertices[1];
            }
            else
            {
                deque[1] = vertices[1];
                deque[2] = vertices[0];
            }
        }

        beforeBottom = bottom == 0 ? deque.Length - 1 : bottom - 1;
        afterTop = top == deque.Length - 1 ? 0 : top + 1;
        for (i = start; i < vertices.Count; i++)
        {
            point = vertices[i];
            if (MathUtils.Area(ref deque[beforeBottom], ref deque[bottom], ref point) > 0f && MathUtils.Area(ref deque[top], ref deque[afterTop], ref point) > 0f)
            {
                continue;
            }

            while (!(MathUtils.Area(ref deque[beforeBottom], ref deque[bottom], ref point) > 0f))
            {
                bottom = beforeBottom;
                beforeBottom = bottom == 0 ? deque.Length - 1 : bottom - 1;
            }

            bottom = bottom == deque.Length - 1 ? 0 : bottom + 1;
            beforeBottom = bottom == 0 ? deque.Length - 1 : bottom - 1;
            deque[bottom] = point;
            while (!(MathUtils.Area(ref deque[top], ref deque[afterTop], ref point) > 0f))
            {
                top = afterTop;
                afterTop = top == deque.Length - 1 ? 0 : top + 1;
            }

            top = top == 0 ? deque.Length - 1 : top - 1;
            afterTop = top == deque.Length - 1 ? 0 : top + 1;
            deque[top] = point;
        }

        Polygon hull = new Polygon(vertices.Count + 1);
        // Copying from top up to but not including bottom, wrapping if needed, leaves out the
        // second copy of the point stored at both ends.
        if (top < bottom)
        {
            for (i = top; i < bottom; i++)
            {
                hull.Add(deque[i]);
            }
        }
        else
        {
            for (i = 0; i < bottom; i++)
            {
                hull.Add(deque[i]);
            }

            for (i = top; i < deque.Length; i++)
            {
                hull.Add(deque[i]);
            }
        }

        return hull;
    }
}
