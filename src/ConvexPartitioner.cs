/*
 * Splits a polygon into convex pieces by recursion. Partition finds the first reflex vertex and
 * searches along the lines of its two edges for the nearest edges they hit. It then cuts either to
 * a new point between those hits or to the best vertex it can see between them, and partitions
 * both pieces again. Pieces with no reflex vertex are halved while larger than
 * EngineFlags.MaxPolygonVertices and are then passed through CollinearSimplify. At and Copy walk
 * the vertex ring with wrapping, and the side tests read the sign of MathUtils.Area.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System;
using System.Linq;

public static class ConvexPartitioner
{
    /// <summary>
    /// Wraps any index onto the ring, so neighbours i - 1 and i + 1 need no bounds checks. With 5
    /// vertices, 7 gives 2 and -1 gives -(1 % 5) + 5 = 4.
    /// </summary>
    private static Vector2 At(int index, Polygon vertices)
    {
        int count = vertices.Count;
        return vertices[index < 0 ? -(-index % count) + count : index % count];
    }

    /// <summary>
    /// Copies vertices from index from forward to index to, both included, after moving to ahead by
    /// whole laps. With 6 vertices, Copy(4, 1) raises to to 7 and returns vertices 4, 5, 0, 1.
    /// </summary>
    private static Polygon Copy(int from, int to, Polygon vertices)
    {
        Polygon result = new Polygon();
        while (to < from)
        {
            to += vertices.Count;
        }

        for (; from <= to; from++)
        {
            result.Add(ConvexPartitioner.At(from, vertices));
        }

        return result;
    }

    /// <summary>
    /// Only the first reflex vertex found is cut here. The call returns right after recursing, so
    /// later reflex vertices are handled inside the pieces, and CollinearSimplify runs only in
    /// calls that found none.
    /// </summary>
    public static List<Polygon> Partition(Polygon vertices)
    {
        // The side tests count a right turn as reflex, which holds only for counter-clockwise
        // order, so every recursive call repeats this on its own piece.
        vertices.ForceCounterClockWise();
        List<Polygon> list = new List<Polygon>();
        float distance, lowerDistance, upperDistance;
        Vector2 intersection;
        Vector2 lowerIntersection = default(Vector2);
        Vector2 upperIntersection = default(Vector2);
        int lowerIndex = 0;
        int upperIndex = 0;
        Polygon lowerPolygon, upperPolygon;
        for (int i = 0; i < vertices.Count; i++)
        {
            if (ConvexPartitioner.IsReflex(i, vertices))
            {
                lowerDistance = upperDistance = float.MaxValue;
                for (int j = 0; j < vertices.Count; j++)
                {
                    // Edge j - 1 to j qualifies when it crosses the line through i - 1 and i,
                    // going from right-or-on to strictly left, at a point right of the line from i
                    // + 1 through i. The hit nearest vertex i sets lowerIndex to j.
                    if (ConvexPartitioner.Left(ConvexPartitioner.At(i - 1, vertices), ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(j, vertices)) && ConvexPartitioner.RightOn(ConvexPartitioner.At(i - 1, vertices), ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(j - 1, vertices)))
                    {
                        intersection = LineIntersector.LineIntersection(ConvexPartitioner.At(i - 1, vertices), ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(j, vertices), ConvexPartitioner.At(j - 1, vertices));
                        if (ConvexPartitioner.Right(ConvexPartitioner.At(i + 1, vertices), ConvexPartitioner.At(i, vertices), intersection))
                        {
                            distance = ConvexPartitioner.SquareDistance(ConvexPartitioner.At(i, vertices), intersection);
                            if (distance < lowerDistance)
                            {
                                lowerDistance = distance;
                                lowerIntersection = intersection;
                                lowerIndex = j;
                            }
                        }
                    }

                    // This mirrors the search above for the other edge at i: edge j to j + 1 must
                    // cross the line through i + 1 and i, and the nearest hit sets upperIndex to
                    // j. If either search finds no edge, its index keeps its initial 0.
                    if (ConvexPartitioner.Left(ConvexPartitioner.At(i + 1, vertices), ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(j + 1, vertices)) && ConvexPartitioner.RightOn(ConvexPartitioner.At(i + 1, vertices), ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(j, vertices)))
                    {
                        intersection = LineIntersector.LineIntersection(ConvexPartitioner.At(i + 1, vertices), ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(j, vertices), ConvexPartitioner.At(j + 1, vertices));
                        if (ConvexPartitioner.Left(ConvexPartitioner.At(i - 1, vertices), ConvexPartitioner.At(i, vertices), intersection))
                        {
                            distance = ConvexPartitioner.SquareDistance(ConvexPartitioner.At(i, vertices), intersection);
                            if (distance < upperDistance)
                            {
                                upperDistance = distance;
                                upperIndex = j;
                                upperIntersection = intersection;
                            }
                        }
                    }
                }

                // When the two hit edges are neighbours, no vertex lies between them, so both
                // pieces end at a new midpoint between the hits. With 8 vertices, i = 2,
                // upperIndex 4 and lowerIndex 5 give the pieces 2, 3, 4 plus the midpoint and 5,
                // 6, 7, 0, 1, 2 plus the midpoint.
                if (lowerIndex == (upperIndex + 1) % vertices.Count)
                {
                    Vector2 midpoint = (lowerIntersection + upperIntersection) / 2f;
                    lowerPolygon = ConvexPartitioner.Copy(i, upperIndex, vertices);
                    lowerPolygon.Add(midpoint);
                    upperPolygon = ConvexPartitioner.Copy(lowerIndex, i, vertices);
                    upperPolygon.Add(midpoint);
                }
                else
                {
                    double bestScore = 0d;
                    int bestIndex = lowerIndex;
                    // Unrolls the wrapped range so j can count upward. With 8 vertices, lowerIndex
                    // 6 and upperIndex 2 become 6 to 10, which At reads as vertices 6, 7, 0, 1, 2.
                    while (upperIndex < lowerIndex)
                    {
                        upperIndex += vertices.Count;
                    }

                    for (int j = lowerIndex; j <= upperIndex; j++)
                    {
                        if (ConvexPartitioner.CanSee(i, j, vertices))
                        {
                            // Visible reflex vertices score 2 or 3 and convex ones 1, while the
                            // term 1 / (d² + 1) stays below 1, so nearness only ranks candidates
                            // within a class. A convex vertex at squared distance 3 scores 1.25
                            // and loses to a reflex one at 99, which scores at least 2.01. Every
                            // visible vertex beats the starting 0, so bestIndex stays lowerIndex
                            // only if none is visible.
                            double score = 1f / (ConvexPartitioner.SquareDistance(ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(j, vertices)) + 1f);
                            if (ConvexPartitioner.IsReflex(j, vertices))
                            {
                                if (ConvexPartitioner.RightOn(ConvexPartitioner.At(j - 1, vertices), ConvexPartitioner.At(j, vertices), ConvexPartitioner.At(i, vertices)) && ConvexPartitioner.LeftOn(ConvexPartitioner.At(j + 1, vertices), ConvexPartitioner.At(j, vertices), ConvexPartitioner.At(i, vertices)))
                                {
                                    score += 3d;
                                }
                                else
                                {
                                    score += 2d;
                                }
                            }
                            else
                            {
                                score += 1d;
                            }

                            if (score > bestScore)
                            {
                                bestIndex = j;
                                bestScore = score;
                            }
                        }
                    }

                    lowerPolygon = ConvexPartitioner.Copy(i, bestIndex, vertices);
                    upperPolygon = ConvexPartitioner.Copy(bestIndex, i, vertices);
                }

                list.AddRange(ConvexPartitioner.Partition(lowerPolygon));
                list.AddRange(ConvexPartitioner.Partition(upperPolygon));
                return list;
            }
        }

        // A convex polygon with more than MaxPolygonVertices vertices is halved, and both halves share vertices 0
        // and Count/2. With 10 vertices, the halves are 0–5 and 5–9 plus 0.
        if (vertices.Count > EngineFlags.MaxPolygonVertices)
        {
            lowerPolygon = ConvexPartitioner.Copy(0, vertices.Count / 2, vertices);
            upperPolygon = ConvexPartitioner.Copy(vertices.Count / 2, 0, vertices);
            list.AddRange(ConvexPartitioner.Partition(lowerPolygon));
            list.AddRange(ConvexPartitioner.Partition(upperPolygon));
        }
        else
        {
            list.Add(vertices);
        }

        // Every piece goes through CollinearSimplify, and any piece it leaves empty is dropped.
        for (int k = 0; k < list.Count; k++)
        {
            list[k] = PolygonUtil.CollinearSimplify(list[k], 0f);
        }

        {
            for (int k = list.Count - 1; k >= 0; k--)
            {
                if (list[k].Count == 0)
                {
                    list.RemoveAt(k);
                }
            }

            return list;
        }
    }

    /// <summary>
    /// Accepts i to j as a cut when j lies inside the interior angle at i, i lies inside the angle
    /// at j, and the segment hits no edge except those touching its ends.
    /// </summary>
    private static bool CanSee(int i, int j, Polygon vertices)
    {
        // A reflex interior angle is the union of the open half-planes inside its two edges, and a
        // convex one is their intersection. So a reflex vertex rejects only points outside both
        // half-planes, a convex vertex rejects points outside either, and collinear points count
        // as outside.
        if (ConvexPartitioner.IsReflex(i, vertices))
        {
            if (ConvexPartitioner.LeftOn(ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(i - 1, vertices), ConvexPartitioner.At(j, vertices)) && ConvexPartitioner.RightOn(ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(i + 1, vertices), ConvexPartitioner.At(j, vertices)))
            {
                return false;
            }
        }
        else if (ConvexPartitioner.RightOn(ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(i + 1, vertices), ConvexPartitioner.At(j, vertices)) || ConvexPartitioner.LeftOn(ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(i - 1, vertices), ConvexPartitioner.At(j, vertices)))
        {
            return false;
        }

        if (ConvexPartitioner.IsReflex(j, vertices))
        {
            if (ConvexPartitioner.LeftOn(ConvexPartitioner.At(j, vertices), ConvexPartitioner.At(j - 1, vertices), ConvexPartitioner.At(i, vertices)) && ConvexPartitioner.RightOn(ConvexPartitioner.At(j, vertices), ConvexPartitioner.At(j + 1, vertices), ConvexPartitioner.At(i, vertices)))
            {
                return false;
            }
        }
        else if (ConvexPartitioner.RightOn(ConvexPartitioner.At(j, vertices), ConvexPartitioner.At(j + 1, vertices), ConvexPartitioner.At(i, vertices)) || ConvexPartitioner.LeftOn(ConvexPartitioner.At(j, vertices), ConvexPartitioner.At(j - 1, vertices), ConvexPartitioner.At(i, vertices)))
        {
            return false;
        }

        for (int k = 0; k < vertices.Count; k++)
        {
            Vector2 intersection;
            // Edges with an endpoint at i or j always touch the segment, so they are skipped.
            if ((k + 1) % vertices.Count != i && k != i && (k + 1) % vertices.Count != j && k != j && LineIntersector.TryLineIntersectionCopy(ConvexPartitioner.At(i, vertices), ConvexPartitioner.At(j, vertices), ConvexPartitioner.At(k, vertices), ConvexPartitioner.At(k + 1, vertices), out intersection))
            {
                return false;
            }
        }

        return true;
    }

    private static bool IsReflex(int index, Polygon vertices)
    {
        return ConvexPartitioner.Reflex(index, vertices);
    }

    /// <summary>
    /// A strict right turn from index - 1 through index to index + 1 is reflex in counter-clockwise
    /// order; a collinear vertex is not.
    /// </summary>
    private static bool Reflex(int index, Polygon vertices)
    {
        return ConvexPartitioner.Right(ConvexPartitioner.At(index - 1, vertices), ConvexPartitioner.At(index, vertices), ConvexPartitioner.At(index + 1, vertices));
    }

    private static bool Left(Vector2 a, Vector2 b, Vector2 c)
    {
        return MathUtils.Area(ref a, ref b, ref c) > 0f;
    }

    /// <summary>
    /// The "On" forms also accept collinear points, where Area returns zero.
    /// </summary>
    private static bool LeftOn(Vector2 a, Vector2 b, Vector2 c)
    {
        return MathUtils.Area(ref a, ref b, ref c) >= 0f;
    }

    private static bool Right(Vector2 a, Vector2 b, Vector2 c)
    {
        return MathUtils.Area(ref a, ref b, ref c) < 0f;
    }

    private static bool RightOn(Vector2 a, Vector2 b, Vector2 c)
    {
        return MathUtils.Area(ref a, ref b, ref c) <= 0f;
    }

    private static float SquareDistance(Vector2 a, Vector2 b)
    {
        float dx = b.X - a.X;
        float dy = b.Y - a.Y;
        return dx * dx + dy * dy;
    }
}
