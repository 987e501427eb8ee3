/*
 * Stateless 2D geometry helpers on Vector2: point-to-point and point-to-segment distances, segment
 * and infinite-line intersections, and gathering where a segment crosses a polygon's edges.
 * TrySegmentIntersection rejects shared endpoints and touches at an end.
 * TryClampedLineIntersection accepts ends and can leave either line unbounded; the three wrappers
 * and the collectors all go through it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

public static class LineIntersector
{
    public static float DistanceToPoint(ref Vector2 point, ref Vector2 s1)
    {
        Vector2 d;
        Vector2.Subtract(ref point, ref s1, out d);
        return d.Length();
    }

    /// <summary>
    /// Projects the point onto the segment: c1 &lt;= 0 means it falls before s1, c2 &lt;= c1 means
    /// beyond s2, and otherwise b = c1/c2 lies in (0,1). For s1 (0,0), s2 (4,0) and point (1,3): c1
    /// = 4, c2 = 16, b = 0.25, pb = (1,0), distance 3. A zero-length segment gives c1 = 0 and
    /// returns before any division.
    /// </summary>
    public static float DistanceToSegment(ref Vector2 point, ref Vector2 s1, ref Vector2 s2)
    {
        Vector2 v = Vector2.Subtract(s2, s1);
        Vector2 w = Vector2.Subtract(point, s1);

        float c1 = Vector2.Dot(w, v);
        if (c1 <= 0)
            return DistanceToPoint(ref point, ref s1);

        float c2 = Vector2.Dot(v, v);
        if (c2 <= c1)
            return DistanceToPoint(ref point, ref s2);

        float b = c1 / c2;
        Vector2 pb = Vector2.Add(s1, Vector2.Multiply(v, b));
        return DistanceToPoint(ref point, ref pb);
    }

    public static bool TrySegmentIntersection(Vector2 lineOneP1, Vector2 lineOneP2, Vector2 lineTwoP1, Vector2 lineTwoP2, out Vector2 intersectionPoint)
    {
        intersectionPoint = Vector2.Zero;

        // Segments that share an endpoint exactly are reported as not crossing.
        if (lineOneP1 == lineTwoP1 ||
            lineOneP1 == lineTwoP2 ||
            lineOneP2 == lineTwoP1 ||
            lineOneP2 == lineTwoP2)
        {
            return false;
        }

        float x11 = lineOneP1.X;
        float y11 = lineOneP1.Y;

        float x12 = lineOneP2.X;
        float y12 = lineOneP2.Y;

        float x21 = lineTwoP1.X;
        float y21 = lineTwoP1.Y;

        float x22 = lineTwoP2.X;
        float y22 = lineTwoP2.Y;

        if (Math.Max(x11, x12) < Math.Min(x21, x22) ||
            Math.Max(x21, x22) < Math.Min(x11, x12))
        {
            return false;
        }

        if (Math.Max(y11, y12) < Math.Min(y21, y22) ||
            Math.Max(y21, y22) < Math.Min(y11, y12))
        {
            return false;
        }

        float uA = ((x22 - x21) * (y11 - y21) - (y22 - y21) * (x11 - x21));
        float uB = ((x12 - x11) * (y11 - y21) - (y12 - y11) * (x11 - x21));

        // A near-zero denominator means the segments are parallel or collinear, which counts as no
        // crossing.
        if (Math.Abs(((y22 - y21) * (x12 - x11) - (x22 - x21) * (y12 - y11))) < EngineFlags.Epsilon)
        {
            return false;
        }

        uA = uA / ((y22 - y21) * (x12 - x11) - (x22 - x21) * (y12 - y11));
        uB = uB / ((y22 - y21) * (x12 - x11) - (x22 - x21) * (y12 - y11));


        // Strict bounds exclude touches at an end. For (0,0)-(2,2) and (0,2)-(2,0): denominator
        // -8, both numerators -4, uA = uB = 0.5, point (1,1).
        if (0 < uA && uA < 1 && 0 < uB && uB < 1)
        {
            intersectionPoint.X = x11 + uA * (x12 - x11);
            intersectionPoint.Y = y11 + uA * (y12 - y11);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes each line as A x + B y = C and solves the pair; for (0,0)-(2,2) and (0,2)-(2,0) the
    /// denominator is -8 and the result is (1,1). Parallel lines leave the result at Vector2.Zero.
    /// </summary>
    public static Vector2 LineIntersection(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        Vector2 intersectionPoint = Vector2.Zero;
        float A1 = p1.Y - p0.Y;
        float B1 = p0.X - p1.X;
        float C1 = A1 * p0.X + B1 * p0.Y;

        float A2 = p3.Y - p2.Y;
        float B2 = p2.X - p3.X;
        float C2 = A2 * p2.X + B2 * p2.Y;

        float denominator = A1 * B2 - A2 * B1;
        if (!MathUtils.FloatEquals(denominator, 0))
        {
            intersectionPoint.X = (B2 * C1 - B1 * C2) / denominator;
            intersectionPoint.Y = (A1 * C2 - A2 * C1) / denominator;
        }

        return intersectionPoint;
    }

    public static bool TryClampedLineIntersection(ref Vector2 p1, ref Vector2 p2, ref Vector2 p3, ref Vector2 p4, bool firstIsSegment, bool secondIsSegment, out Vector2 intersectionPoint)
    {
        intersectionPoint = new Vector2();

        float a1 = p4.Y - p3.Y;
        float b1 = p2.X - p1.X;
        float c1 = p4.X - p3.X;
        float d1 = p2.Y - p1.Y;

        float denominator = a1 * b1 - c1 * d1;
        // Parallel or collinear lines fall in this band and return false.
        if (denominator >= -EngineFlags.Epsilon && denominator <= EngineFlags.Epsilon)
            return false;

        float dy = (p1.Y - p3.Y);
        float dx = (p1.X - p3.X);
        float inverseDenominator = 1f / denominator;

        float ua = (c1 * dy - a1 * dx);
        ua *= inverseDenominator;

        // ua is the position along p1->p2 and ub along p3->p4, 0 at the first point and 1 at the
        // second. A segment flag limits its value to the closed range [0,1], so ends count.
        if (firstIsSegment)
        {
            if (ua < 0 || ua > 1)
                return false;
        }

        float ub = (b1 * dy - d1 * dx);
        ub *= inverseDenominator;

        if (secondIsSegment)
        {
            if (ub < 0 || ub > 1)
                return false;
        }

        // Both at 0 means the lines meet exactly at p1, which is also p3; that case is rejected.
        if (ua == 0 && ub == 0)
            return false;
        intersectionPoint.X = p1.X + ua * b1;
        intersectionPoint.Y = p1.Y + ua * d1;
        return true;
    }

    public static bool TryClampedLineIntersectionByValue(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, bool firstIsSegment, bool secondIsSegment, out Vector2 intersectionPoint)
    {
        return TryClampedLineIntersection(ref p1, ref p2, ref p3, ref p4, firstIsSegment, secondIsSegment, out intersectionPoint);
    }

    public static bool TryLineIntersection(ref Vector2 p1, ref Vector2 p2, ref Vector2 p3, ref Vector2 p4, out Vector2 intersectionPoint)
    {
        return TryClampedLineIntersection(ref p1, ref p2, ref p3, ref p4, true, true, out intersectionPoint);
    }

    public static bool TryLineIntersectionCopy(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, out Vector2 intersectionPoint)
    {
        return TryClampedLineIntersection(ref p1, ref p2, ref p3, ref p4, true, true, out intersectionPoint);
    }

    /// <summary>
    /// Tests each edge, from vertex i to the vertex GetNextIndex gives, as a closed segment against
    /// p1-p2. Hits are appended without clearing points. Since ends count, a crossing at a vertex
    /// can be added once for each of the two edges that meet there.
    /// </summary>
    public static void CollectPolygonIntersections(ref Vector2 p1, ref Vector2 p2, Polygon vertices, ref List<Vector2> points)
    {
        for (int i = 0; i < vertices.Count; i++)
        {
            Vector2 intersection;
            if (TryClampedLineIntersectionByValue(vertices[i], vertices[vertices.GetNextIndex(i)], p1, p2, true, true, out intersection))
                points.Add(intersection);
        }
    }

    public static void CollectShapeIntersections(ref Vector2 p1, ref Vector2 p2, BoundsBox polygon, ref List<Vector2> points)
    {
        CollectPolygonIntersections(ref p1, ref p2, polygon.GetVertices(), ref points);
    }
}
