using System.Collections.Generic;
using Microsoft.Xna.Framework;

/// <summary>
/// Contact manifolds for pairs of placed shapes (separating axes and clipping), and their world
/// form. Each Collide leaves pointCount 0 when the shapes are further apart than their radii.
/// </summary>
public static class Narrowphase
{
    private const uint VertexFeature = 0;
    private const uint FaceFeature = 1;

    /// <summary>
    /// A point of an incident edge while it is clipped, with the features that made it.
    /// </summary>
    private struct ClipVertex
    {
        public Vector2 V;
        public uint Key;
    }

    private static uint MakeKey(int indexA, int indexB, uint typeA, uint typeB)
    {
        return (uint)(indexA & 0xFF) | (uint)(indexB & 0xFF) << 8 | typeA << 16 | typeB << 24;
    }

    /// <summary>
    /// Swaps the A and B halves of a key, for manifolds whose reference face is on B.
    /// </summary>
    private static uint FlipKey(uint key)
    {
        return (key & 0xFF) << 8 | (key >> 8) & 0xFF | (key >> 16 & 0xFF) << 24 | (key >> 24) << 16;
    }

    private static void SetSinglePoint(ref ContactInfo manifold, Vector2 localPoint, uint key)
    {
        ManifoldPoint point = new ManifoldPoint();
        point.localPoint = localPoint;
        point.id.Key = key;
        manifold.points.SetByIndex(0, point);
        manifold.pointCount = 1;
    }

    public static void Collide(ref ContactInfo manifold, CircleShape circleA, ref BodyState xfA, CircleShape circleB, ref BodyState xfB)
    {
        manifold.pointCount = 0;
        Vector2 d = MathUtils.Multiply(ref xfB, circleB.Position) - MathUtils.Multiply(ref xfA, circleA.Position);
        float radius = circleA.Radius + circleB.Radius;
        if (d.LengthSquared() > radius * radius)
        {
            return;
        }

        manifold.type = ManifoldType.Circles;
        manifold.localPoint = circleA.Position;
        manifold.localNormal = Vector2.Zero;
        SetSinglePoint(ref manifold, circleB.Position, 0);
    }

    /// <summary>
    /// Finds the polygon face the circle centre lies furthest out of. Past either end of that face
    /// the nearest vertex gives the normal.
    /// </summary>
    public static void Collide(ref ContactInfo manifold, Polygon2 polygonA, ref BodyState xfA, CircleShape circleB, ref BodyState xfB)
    {
        manifold.pointCount = 0;
        Vector2 c = MathUtils.MultiplyT(ref xfA, MathUtils.Multiply(ref xfB, circleB.Position));
        float radius = polygonA.Radius + circleB.Radius;
        Polygon vertices = polygonA.Vertices;
        Polygon normals = polygonA.Normals;
        int normalIndex = 0;
        float separation = float.MinValue;
        for (int i = 0; i < vertices.Count; i++)
        {
            float s = Vector2.Dot(normals[i], c - vertices[i]);
            if (s > radius)
            {
                return;
            }

            if (s > separation)
            {
                separation = s;
                normalIndex = i;
            }
        }

        Vector2 v1 = vertices[normalIndex];
        Vector2 v2 = vertices[vertices.GetNextIndex(normalIndex)];
        manifold.type = ManifoldType.FaceA;
        if (separation >= EngineFlags.Epsilon && Vector2.Dot(c - v1, v2 - v1) <= 0f)
        {
            if (Vector2.DistanceSquared(c, v1) > radius * radius)
            {
                return;
            }

            manifold.localNormal = Vector2.Normalize(c - v1);
            manifold.localPoint = v1;
        }
        else if (separation >= EngineFlags.Epsilon && Vector2.Dot(c - v2, v1 - v2) <= 0f)
        {
            if (Vector2.DistanceSquared(c, v2) > radius * radius)
            {
                return;
            }

            manifold.localNormal = Vector2.Normalize(c - v2);
            manifold.localPoint = v2;
        }
        else
        {
            // The centre faces the middle of the edge, or lies inside the polygon.
            manifold.localNormal = normals[normalIndex];
            manifold.localPoint = 0.5f * (v1 + v2);
        }

        SetSinglePoint(ref manifold, circleB.Position, 0);
    }

    /// <summary>
    /// The edge collides on both sides: the normal points from the edge towards the circle
    /// centre. Past an end of the edge, that end vertex acts as a circle.
    /// </summary>
    public static void Collide(ref ContactInfo manifold, EdgeShape edgeA, ref BodyState xfA, CircleShape circleB, ref BodyState xfB)
    {
        manifold.pointCount = 0;
        Vector2 q = MathUtils.MultiplyT(ref xfA, MathUtils.Multiply(ref xfB, circleB.Position));
        Vector2 a = edgeA.Vertex1;
        Vector2 b = edgeA.Vertex2;
        Vector2 e = b - a;
        float u = Vector2.Dot(e, b - q);
        float v = Vector2.Dot(e, q - a);
        float radius = edgeA.Radius + circleB.Radius;
        if (v <= 0f || u <= 0f)
        {
            Vector2 end = v <= 0f ? a : b;
            if (Vector2.DistanceSquared(q, end) > radius * radius)
            {
                return;
            }

            manifold.type = ManifoldType.Circles;
            manifold.localNormal = Vector2.Zero;
            manifold.localPoint = end;
            SetSinglePoint(ref manifold, circleB.Position, MakeKey(v <= 0f ? 0 : 1, 0, VertexFeature, VertexFeature));
            return;
        }

        Vector2 p = (u * a + v * b) / Vector2.Dot(e, e);
        if (Vector2.DistanceSquared(q, p) > radius * radius)
        {
            return;
        }

        Vector2 n = MathUtils.Cross(1f, e);
        if (Vector2.Dot(n, q - a) < 0f)
        {
            n = -n;
        }

        n.Normalize();
        manifold.type = ManifoldType.FaceA;
        manifold.localNormal = n;
        manifold.localPoint = a;
        SetSinglePoint(ref manifold, circleB.Position, MakeKey(0, 0, FaceFeature, VertexFeature));
    }

    /// <summary>
    /// The edge is taken as a two-sided polygon of two vertices, so the polygon test applies and
    /// the box is pushed out along the edge normal on the side it is on.
    /// </summary>
    public static void Collide(ref ContactInfo manifold, EdgeShape edgeA, ref BodyState xfA, Polygon2 polygonB, ref BodyState xfB)
    {
        Vector2 n = MathUtils.Cross(edgeA.Vertex2 - edgeA.Vertex1, 1f);
        n.Normalize();
        Vector2[] vertices = { edgeA.Vertex1, edgeA.Vertex2 };
        Vector2[] normals = { n, -n };
        CollidePolygons(ref manifold, vertices, normals, edgeA.Radius, ref xfA, polygonB.Vertices, polygonB.Normals, polygonB.Radius, ref xfB);
    }

    public static void Collide(ref ContactInfo manifold, Polygon2 polygonA, ref BodyState xfA, Polygon2 polygonB, ref BodyState xfB)
    {
        CollidePolygons(ref manifold, polygonA.Vertices, polygonA.Normals, polygonA.Radius, ref xfA, polygonB.Vertices, polygonB.Normals, polygonB.Radius, ref xfB);
    }

    /// <summary>
    /// Separating axes over the faces of both polygons. The face of least penetration is the
    /// reference face (A's unless B's is clearly better, so the choice does not flicker); the
    /// other polygon's most opposed face is clipped to its sides, and the clipped points within
    /// reach of the face are kept.
    /// </summary>
    private static void CollidePolygons(ref ContactInfo manifold, IList<Vector2> verticesA, IList<Vector2> normalsA, float radiusA, ref BodyState xfA, IList<Vector2> verticesB, IList<Vector2> normalsB, float radiusB, ref BodyState xfB)
    {
        manifold.pointCount = 0;
        float totalRadius = radiusA + radiusB;
        int edgeA;
        float separationA = FindMaxSeparation(out edgeA, verticesA, normalsA, ref xfA, verticesB, ref xfB);
        if (separationA > totalRadius)
        {
            return;
        }

        int edgeB;
        float separationB = FindMaxSeparation(out edgeB, verticesB, normalsB, ref xfB, verticesA, ref xfA);
        if (separationB > totalRadius)
        {
            return;
        }

        bool flip = separationB > separationA + 0.1f * EngineFlags.LinearSlop;
        IList<Vector2> vertices1 = flip ? verticesB : verticesA;
        IList<Vector2> normals1 = flip ? normalsB : normalsA;
        IList<Vector2> vertices2 = flip ? verticesA : verticesB;
        IList<Vector2> normals2 = flip ? normalsA : normalsB;
        BodyState xf1 = flip ? xfB : xfA;
        BodyState xf2 = flip ? xfA : xfB;
        int edge1 = flip ? edgeB : edgeA;

        // The incident edge is the face of polygon 2 most opposed to the reference normal.
        Vector2 referenceNormal = MathUtils.Multiply(ref xf1.Rotation, normals1[edge1]);
        int incident = 0;
        float minDot = float.MaxValue;
        for (int i = 0; i < normals2.Count; i++)
        {
            float dot = Vector2.Dot(referenceNormal, MathUtils.Multiply(ref xf2.Rotation, normals2[i]));
            if (dot < minDot)
            {
                minDot = dot;
                incident = i;
            }
        }

        int incident2 = incident + 1 < vertices2.Count ? incident + 1 : 0;
        ClipVertex[] incidentEdge = new ClipVertex[2];
        incidentEdge[0].V = MathUtils.Multiply(ref xf2, vertices2[incident]);
        incidentEdge[0].Key = MakeKey(edge1, incident, FaceFeature, VertexFeature);
        incidentEdge[1].V = MathUtils.Multiply(ref xf2, vertices2[incident2]);
        incidentEdge[1].Key = MakeKey(edge1, incident2, FaceFeature, VertexFeature);

        int iv1 = edge1;
        int iv2 = edge1 + 1 < vertices1.Count ? edge1 + 1 : 0;
        Vector2 localV11 = vertices1[iv1];
        Vector2 localV12 = vertices1[iv2];
        Vector2 localTangent = Vector2.Normalize(localV12 - localV11);
        Vector2 tangent = MathUtils.Multiply(ref xf1.Rotation, localTangent);
        Vector2 normal = MathUtils.Cross(tangent, 1f);
        Vector2 v11 = MathUtils.Multiply(ref xf1, localV11);
        Vector2 v12 = MathUtils.Multiply(ref xf1, localV12);
        float frontOffset = Vector2.Dot(normal, v11);
        float sideOffset1 = -Vector2.Dot(tangent, v11) + totalRadius;
        float sideOffset2 = Vector2.Dot(tangent, v12) + totalRadius;

        ClipVertex[] clip1 = new ClipVertex[2];
        ClipVertex[] clip2 = new ClipVertex[2];
        if (ClipSegmentToLine(clip1, incidentEdge, -tangent, sideOffset1, iv1) < 2)
        {
            return;
        }

        if (ClipSegmentToLine(clip2, clip1, tangent, sideOffset2, iv2) < 2)
        {
            return;
        }

        manifold.type = flip ? ManifoldType.FaceB : ManifoldType.FaceA;
        manifold.localNormal = MathUtils.Cross(localTangent, 1f);
        manifold.localPoint = 0.5f * (localV11 + localV12);
        int count = 0;
        for (int i = 0; i < 2; i++)
        {
            if (Vector2.Dot(normal, clip2[i].V) - frontOffset <= totalRadius)
            {
                ManifoldPoint point = new ManifoldPoint();
                point.localPoint = MathUtils.MultiplyT(ref xf2, clip2[i].V);
                point.id.Key = flip ? FlipKey(clip2[i].Key) : clip2[i].Key;
                manifold.points.SetByIndex(count, point);
                count++;
            }
        }

        manifold.pointCount = count;
    }

    /// <summary>
    /// The largest, over the faces of polygon 1, of the least distance of polygon 2's vertices
    /// out of that face. Positive means apart.
    /// </summary>
    private static float FindMaxSeparation(out int edgeIndex, IList<Vector2> vertices1, IList<Vector2> normals1, ref BodyState xf1, IList<Vector2> vertices2, ref BodyState xf2)
    {
        Vector2[] world2 = new Vector2[vertices2.Count];
        for (int j = 0; j < world2.Length; j++)
        {
            world2[j] = MathUtils.Multiply(ref xf2, vertices2[j]);
        }

        edgeIndex = 0;
        float maxSeparation = float.MinValue;
        for (int i = 0; i < vertices1.Count; i++)
        {
            Vector2 n = MathUtils.Multiply(ref xf1.Rotation, normals1[i]);
            Vector2 v = MathUtils.Multiply(ref xf1, vertices1[i]);
            float si = float.MaxValue;
            for (int j = 0; j < world2.Length; j++)
            {
                si = System.Math.Min(si, Vector2.Dot(n, world2[j] - v));
            }

            if (si > maxSeparation)
            {
                maxSeparation = si;
                edgeIndex = i;
            }
        }

        return maxSeparation;
    }

    /// <summary>
    /// Keeps the part of segment input on the side of the line dot(normal, x) = offset where the
    /// distance is not positive. A new end where the segment crosses the line is named after the
    /// reference vertex vertexIndex.
    /// </summary>
    private static int ClipSegmentToLine(ClipVertex[] output, ClipVertex[] input, Vector2 normal, float offset, int vertexIndex)
    {
        int count = 0;
        float distance0 = Vector2.Dot(normal, input[0].V) - offset;
        float distance1 = Vector2.Dot(normal, input[1].V) - offset;
        if (distance0 <= 0f)
        {
            output[count++] = input[0];
        }

        if (distance1 <= 0f)
        {
            output[count++] = input[1];
        }

        if (distance0 * distance1 < 0f)
        {
            float t = distance0 / (distance0 - distance1);
            output[count].V = input[0].V + t * (input[1].V - input[0].V);
            output[count].Key = MakeKey(vertexIndex, (int)(input[0].Key >> 8 & 0xFF), VertexFeature, FaceFeature);
            count++;
        }

        return count;
    }

    /// <summary>
    /// The world normal (from A to B) and world points of a manifold; each point lies midway
    /// between the two surfaces.
    /// </summary>
    public static void InitializeWorldManifold(ref ContactInfo manifold, ref BodyState xfA, float radiusA, ref BodyState xfB, float radiusB, out Vector2 normal, out FixedArray2<Vector2> points)
    {
        normal = Vector2.Zero;
        points = new FixedArray2<Vector2>();
        if (manifold.pointCount == 0)
        {
            return;
        }

        switch (manifold.type)
        {
            case ManifoldType.Circles:
            {
                normal = new Vector2(1f, 0f);
                Vector2 pointA = MathUtils.Multiply(ref xfA, manifold.localPoint);
                Vector2 pointB = MathUtils.Multiply(ref xfB, manifold.points.Value0.localPoint);
                if (Vector2.DistanceSquared(pointA, pointB) > EngineFlags.Epsilon * EngineFlags.Epsilon)
                {
                    normal = Vector2.Normalize(pointB - pointA);
                }

                Vector2 cA = pointA + radiusA * normal;
                Vector2 cB = pointB - radiusB * normal;
                points.Value0 = 0.5f * (cA + cB);
                break;
            }
            case ManifoldType.FaceA:
            {
                normal = MathUtils.Multiply(ref xfA.Rotation, manifold.localNormal);
                Vector2 planePoint = MathUtils.Multiply(ref xfA, manifold.localPoint);
                for (int i = 0; i < manifold.pointCount; i++)
                {
                    Vector2 clipPoint = MathUtils.Multiply(ref xfB, manifold.points[i].localPoint);
                    Vector2 cA = clipPoint + (radiusA - Vector2.Dot(clipPoint - planePoint, normal)) * normal;
                    Vector2 cB = clipPoint - radiusB * normal;
                    points[i] = 0.5f * (cA + cB);
                }

                break;
            }
            case ManifoldType.FaceB:
            {
                normal = MathUtils.Multiply(ref xfB.Rotation, manifold.localNormal);
                Vector2 planePoint = MathUtils.Multiply(ref xfB, manifold.localPoint);
                for (int i = 0; i < manifold.pointCount; i++)
                {
                    Vector2 clipPoint = MathUtils.Multiply(ref xfA, manifold.points[i].localPoint);
                    Vector2 cB = clipPoint + (radiusB - Vector2.Dot(clipPoint - planePoint, normal)) * normal;
                    Vector2 cA = clipPoint - radiusA * normal;
                    points[i] = 0.5f * (cA + cB);
                }

                // The face normal points from B; the world normal points from A.
                normal = -normal;
                break;
            }
        }
    }
}
