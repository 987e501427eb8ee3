/*
 * Splits polygon bodies in a physics world along a line segment. CutBodyAlongLine refuses segments
 * that start or end inside a shape. It casts rays both ways along the segment to collect each
 * crossed collider with an entry and an exit point, and asks SplitShapeOffset for two halves of
 * every non-static polygon among them. SplitShapeOffset works in body-local space: it sorts the
 * vertices to either side of the cut, inserts the cut points into each half and slides them by the
 * offset along their neighbouring edges. Halves that pass IsValidPolygon become new dynamic
 * bodies, and the cut body is removed.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

public static partial class PolygonCutter
{
    private sealed partial class CutContext
    {
        /// <summary>
        /// Filled through the AddEntry and AddExit callbacks. The cut loop reads all three lists at
        /// the same index, so entry i and exit i must belong to shape i.
        /// </summary>
        public List<Collider> Shapes;
        public List<Vector2> PointsA;
        public List<Vector2> PointsB;
    }
    public static void SplitShapeOffset(Collider collider, Vector2 entryPoint, Vector2 exitPoint, float offset, out Polygon first, out Polygon second)
    {
        // The shape's vertices are body-local, so the cut points are moved into the same space
        // before being compared with them.
        Vector2 localEntry = collider.GetBody().GetLocalPoint(ref entryPoint);
        Vector2 localExit = collider.GetBody().GetLocalPoint(ref exitPoint);
        Polygon2 shape = collider.GetShape() as Polygon2;
        // Any other shape yields two empty halves, which IsValidPolygon rejects for having fewer
        // than three vertices.
        if (shape == null)
        {
            first = new Polygon();
            second = new Polygon();
            return;
        }
        Polygon polygon = new Polygon(shape.Vertices);
        Polygon[] array = new Polygon[2];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = new Polygon(polygon.Count);
        }
        // Index in each half of the first of its two inserted cut points, or -1 until that pair is
        // inserted.
        int[] cutStart = new int[2]
        {
            -1,
            -1
        };
        int lastSide = -1;
        for (int j = 0; j < polygon.Count; j++)
        {
            int side;
            // Side 0 takes only vertices beyond a small tolerance on one side of the cut line;
            // vertices on or near the line go to side 1.
            if (Vector2.Dot(MathUtils.Cross(localExit - localEntry, 1f), polygon[j] - localEntry) > 1.19209E-07f)
            {
                side = 0;
            }
            else
            {
                side = 1;
            }
            // On leaving a side, the cut pair is appended to that half, in opposite orders for the
            // two halves because they meet the cut from opposite directions. Trace with sides 0,
            // 0, 1, 1: at the third vertex half 0 becomes v0, v1, exit, entry with cutStart[0] =
            // 2, while half 1 only gets v2 and v3 here.
            if (lastSide != side)
            {
                if (lastSide == 0)
                {
                    cutStart[0] = array[lastSide].Count;
                    array[lastSide].Add(localExit);
                    array[lastSide].Add(localEntry);
                }
                if (lastSide == 1)
                {
                    cutStart[lastSide] = array[lastSide].Count;
                    array[lastSide].Add(localEntry);
                    array[lastSide].Add(localExit);
                }
            }
            // A corner that the cut passes through is already there as a cut point; twice over,
            // the offset below would have no edge to move it along.
            if (polygon[j] != localEntry && polygon[j] != localExit)
            {
                array[side].Add(polygon[j]);
            }
            lastSide = side;
        }
        // A half the loop never left, such as half 1 in that trace, gets its pair at the end: v2,
        // v3, entry, exit with cutStart[1] = 2. A side with no vertices ends up as just the two
        // cut points.
        if (cutStart[0] == -1)
        {
            cutStart[0] = array[0].Count;
            array[0].Add(localExit);
            array[0].Add(localEntry);
        }
        if (cutStart[1] == -1)
        {
            cutStart[1] = array[1].Count;
            array[1].Add(localEntry);
            array[1].Add(localExit);
        }
        // Each cut point slides by offset along its neighbouring edge. The first moves toward the
        // vertex before it, wrapping to the last vertex at index 0, and the second moves toward
        // the vertex after it, wrapping to the first.
        for (int k = 0; k < 2; k++)
        {
            Vector2 value;
            if (cutStart[k] > 0)
            {
                value = array[k][cutStart[k] - 1] - array[k][cutStart[k]];
            }
            else
            {
                value = array[k][array[k].Count - 1] - array[k][0];
            }
            value.Normalize();
            array[k][cutStart[k]] = array[k][cutStart[k]] + offset * value;
            // In the trace, half 0 has cutStart 2 and Count 4, so no vertex follows the pair and
            // entry moves toward v0.
            if (cutStart[k] < array[k].Count - 2)
            {
                value = array[k][cutStart[k] + 2] - array[k][cutStart[k] + 1];
            }
            else
            {
                value = array[k][0] - array[k][array[k].Count - 1];
            }
            value.Normalize();
            array[k][cutStart[k] + 1] = array[k][cutStart[k] + 1] + offset * value;
        }
        first = array[0];
        second = array[1];
    }
    public static void CutBodyAlongLine(Context context, Vector2 start, Vector2 end, float offset)
    {
        PolygonCutter.CutContext cut = new PolygonCutter.CutContext();
        cut.Shapes = new List<Collider>();
        cut.PointsA = new List<Vector2>();
        cut.PointsB = new List<Vector2>();
        // A segment with either end inside a shape is rejected whole, so only segments that begin
        // and end outside shapes are cut.
        if (context.TestPoint(start) != null)
        {
            return;
        }
        if (context.TestPoint(end) != null)
        {
            return;
        }
        // The forward cast feeds AddEntry and the backward cast feeds AddExit, giving each crossed
        // shape a point from each end.
        context.RayCast(new RayCastCallback(cut.AddEntry), start, end);
        context.RayCast(new RayCastCallback(cut.AddExit), end, start);
        // With fewer than two points in total, no shape can have both an entry and an exit.
        if (cut.PointsA.Count + cut.PointsB.Count < 2)
        {
            return;
        }
        for (int i = 0; i < cut.Shapes.Count; i++)
        {
            if (cut.Shapes[i].GetShape().GetShapeType() == ShapeType.Polygon)
            {
                // Static bodies are left whole; only polygon shapes on other bodies are split.
                if (cut.Shapes[i].GetBody().GetBodyType() != BodyType.Static)
                {
                    Polygon polygon;
                    Polygon polygon2;
                    PolygonCutter.SplitShapeOffset(cut.Shapes[i], cut.PointsA[i], cut.PointsB[i], offset, out polygon, out polygon2);
                    if (PolygonCutter.IsValidPolygon(polygon))
                    {
                        // The vertices are body-local, so the old position and rotation put the
                        // piece where the body was. The copied velocities keep it moving.
                        // It is made dynamic first, because a static body keeps no velocity.
                        Body body = BodyFactory.CreatePolygon(context, polygon, cut.Shapes[i].GetShape().GetDensity(), cut.Shapes[i].GetBody().GetPosition());
                        body.SetBodyType(BodyType.Dynamic);
                        body.SetRotation(cut.Shapes[i].GetBody().GetRotation());
                        body.LinearVelocity = cut.Shapes[i].GetBody().LinearVelocity;
                        body.AngularVelocity = cut.Shapes[i].GetBody().AngularVelocity;
                    }
                    if (PolygonCutter.IsValidPolygon(polygon2))
                    {
                        Body body2 = BodyFactory.CreatePolygon(context, polygon2, cut.Shapes[i].GetShape().GetDensity(), cut.Shapes[i].GetBody().GetPosition());
                        body2.SetBodyType(BodyType.Dynamic);
                        body2.SetRotation(cut.Shapes[i].GetBody().GetRotation());
                        body2.LinearVelocity = cut.Shapes[i].GetBody().LinearVelocity;
                        body2.AngularVelocity = cut.Shapes[i].GetBody().AngularVelocity;
                    }
                    // The source body is removed once its halves are created, even when neither
                    // half passed validation.
                    context.RemoveBody(cut.Shapes[i].GetBody());
                }
            }
        }
    }
    /// <summary>
    /// Accepts a half only if it has at least three vertices, an area of at least 1E-05, no edge
    /// whose squared length is below the square of the side-test tolerance, and every other vertex
    /// on the non-negative side of each edge.
    /// </summary>
    private static bool IsValidPolygon(Polygon polygon)
    {
        if (polygon.Count < 3)
        {
            return false;
        }
        if (polygon.GetArea() < 1E-05f)
        {
            return false;
        }
        for (int i = 0; i < polygon.Count; i++)
        {
            int index = i;
            int next;
            if (i + 1 < polygon.Count)
            {
                next = i + 1;
            }
            else
            {
                next = 0;
            }
            if ((polygon[next] - polygon[index]).LengthSquared() < 1.42108547E-14f)
            {
                return false;
            }
        }
        // A negative cross product means a vertex lies to the right of an edge, so a concave
        // polygon or one wound the other way fails. For the square (0,0), (1,0), (1,1), (0,1),
        // edge (1,0) and vertex offset (1,1) give 1 * 1 - 0 * 1 = 1, which passes.
        for (int j = 0; j < polygon.Count; j++)
        {
            int index = j;
            int next;
            if (j + 1 < polygon.Count)
            {
                next = j + 1;
            }
            else
            {
                next = 0;
            }
            Vector2 edge = polygon[next] - polygon[index];
            for (int k = 0; k < polygon.Count; k++)
            {
                if (k != index)
                {
                    if (k != next)
                    {
                        Vector2 toVertex = polygon[k] - polygon[index];
                        float cross = edge.X * toVertex.Y - edge.Y * toVertex.X;
                        if (cross < 0f)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }
}
