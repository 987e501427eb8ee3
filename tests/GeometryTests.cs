/*
 * Checks the collision layer and geometry tools against small hand-built cases whose answers can
 * be worked out by hand. The helpers At, Box and Floor build placements and shapes. WorldNormal
 * turns a manifold from Narrowphase.Collide into a world normal and contact points, so most
 * collision tests run Collide and then WorldNormal. Each test builds its own shapes, trees or
 * Context and shares no state with the others. With +Y down, a normal of (0, -1) points up the
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

/// <summary>
/// The collision layer (narrow phase, shapes) and the geometry tools: cutter, partition, hulls,
/// line intersections, quad tree, force controllers. Simulation units, +Y down.
/// </summary>
public class GeometryTests
{
    /// <summary>
    /// Sets both position and angle through Set; with the default angle of 0, the shape's axes line
    /// up with the world axes.
    /// </summary>
    private static BodyState At(float x, float y, float angle = 0f)
    {
        BodyState xf = new BodyState();
        xf.Set(new Vector2(x, y), angle);
        return xf;
    }

    /// <summary>
    /// SetAsBox takes half extents, so Box(0.25f, 0.25f) is 0.5 wide. The mass test shows that the
    /// constructor argument acts as density: a 1 x 2 box built with 2 weighs 4.
    /// </summary>
    private static Polygon2 Box(float hx, float hy)
    {
        Polygon2 box = new Polygon2(1f);
        box.SetAsBox(hx, hy);
        return box;
    }

    /// <summary>
    /// The room's corners make child edges 0: (0,0)-(5,0), 1: (5,0)-(5,5) and 2: (5,5)-(0,5), so
    /// child 2 is the line y = 5, the lowest edge when +Y is down.
    /// </summary>
    private static EdgeShape Floor()
    {
        // The bottom edge of a closed loop around a 5 x 5 room that bodies live inside.
        Polygon room = new Polygon { new Vector2(0, 0), new Vector2(5, 0), new Vector2(5, 5), new Vector2(0, 5) };
        // The edge starts as null and is passed by ref, so GetChildEdge supplies the edge
        // instance.
        EdgeShape edge = null;
        new ChainShape(room, true).GetChildEdge(ref edge, 2);
        return edge;
    }

    /// <summary>
    /// The radii are the shapes' skin radii, which InitializeWorldManifold needs to place each
    /// point midway between the two skins rather than on the bare outlines.
    /// </summary>
    private static Vector2 WorldNormal(ContactInfo m, BodyState xfA, float rA, BodyState xfB, float rB, out FixedArray2<Vector2> points)
    {
        Vector2 normal;
        Narrowphase.InitializeWorldManifold(ref m, ref xfA, rA, ref xfB, rB, out normal, out points);
        return normal;
    }

    /// <summary>
    /// Uses a distance tolerance of 1e-3 because the expected points come from rounded hand
    /// arithmetic, and puts both vectors in the failure message.
    /// </summary>
    private static void AssertNear(Vector2 expected, Vector2 actual)
    {
        Assert.True(Vector2.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void BoxRestingOnBoxGetsTwoPointsAndAnUpwardNormal()
    {
        Polygon2 ground = Box(2f, 0.5f);
        Polygon2 box = Box(0.25f, 0.25f);
        // The ground spans x -2..2 and y 0.5..1.5, so its top face is at y = 0.5.
        BodyState xfA = At(0f, 1f);
        // Top of the ground at y = 0.5; the box sinks 0.005 into it.
        BodyState xfB = At(0.3f, 0.255f);
        ContactInfo m = new ContactInfo();
        Narrowphase.Collide(ref m, ground, ref xfA, box, ref xfB);
        FixedArray2<Vector2> points;
        Vector2 normal = WorldNormal(m, xfA, ground.Radius, xfB, box.Radius, out points);

        // The faces are parallel and overlap, so two points are expected. Their x values are the
        // box's corners at 0.3 ± 0.25.
        Assert.Equal(2, m.pointCount);
        AssertNear(new Vector2(0f, -1f), normal);
        // Midway between the skins: (0.49 + 0.515) / 2.
        Assert.Equal(0.5025f, points[0].Y, 3);
        Assert.Equal(new[] { 0.05f, 0.55f }, new[] { points[0].X, points[1].X }.OrderBy(x => x).Select(x => (float)Math.Round(x, 3)));
        // Each point carries an id for the feature pair that produced it, and two clipped corners
        // must not share a key.
        Assert.NotEqual(m.points[0].id.Key, m.points[1].id.Key);
    }

    [Fact]
    public void ContactIdsStayTheSameWhileABoxSlides()
    {
        Polygon2 ground = Box(2f, 0.5f);
        Polygon2 box = Box(0.25f, 0.25f);
        BodyState xfA = At(0f, 1f);
        BodyState before = At(0.3f, 0.255f);
        // The box moves 0.02 right and 0.001 up but still rests on the same top face with the same
        // two corners.
        BodyState after = At(0.32f, 0.254f);
        ContactInfo m1 = new ContactInfo();
        ContactInfo m2 = new ContactInfo();
        Narrowphase.Collide(ref m1, ground, ref xfA, box, ref before);
        Narrowphase.Collide(ref m2, ground, ref xfA, box, ref after);

        // The keys are compared slot by slot, so the points must also come out in the same order
        // for the assertion to hold.
        Assert.Equal(new[] { m1.points[0].id.Key, m1.points[1].id.Key }, new[] { m2.points[0].id.Key, m2.points[1].id.Key });
    }

    [Fact]
    public void ReferenceFaceOnBKeepsTheWorldNormalFromAToB()
    {
        // A diamond's tip in the ground: the ground's face is the better axis, so the manifold is
        // FaceB and its normal must be turned to point from the diamond down into the ground.
        Polygon2 diamond = Box(0.25f, 0.25f);
        Polygon2 ground = Box(2f, 0.5f);
        // Rotated by 45°, the tip lies 0.25 · √2 ≈ 0.3535 below the centre. The centre at y = 0.5
        // − 0.3535 + 0.01 puts the tip at 0.51, which is 0.01 into the ground top at x = 0.3.
        BodyState xfA = At(0.3f, 0.5f - 0.3535f + 0.01f, MathHelper.PiOver4);
        BodyState xfB = At(0f, 1f);
        ContactInfo m = new ContactInfo();
        Narrowphase.Collide(ref m, diamond, ref xfA, ground, ref xfB);
        FixedArray2<Vector2> points;
        Vector2 normal = WorldNormal(m, xfA, diamond.Radius, xfB, ground.Radius, out points);

        // The diamond is shape A but the reference face belongs to B, the ground, so the type is
        // FaceB. The expected normal (0, 1) still points from A down into B.
        Assert.Equal(ManifoldType.FaceB, m.type);
        Assert.Equal(1, m.pointCount);
        AssertNear(new Vector2(0f, 1f), normal);
        Assert.Equal(0.3f, points[0].X, 3);
    }

    [Fact]
    public void ShapesFurtherApartThanTheirSkinsDoNotTouch()
    {
        Polygon2 ground = Box(2f, 0.5f);
        Polygon2 box = Box(0.25f, 0.25f);
        CircleShape wheel = new CircleShape(0.2f, 1f);
        BodyState xfA = At(0f, 1f);
        // 0.021 above the ground: just beyond the two skins of 0.01.
        BodyState boxAt = At(0f, 0.5f - 0.25f - 0.021f);
        // The wheel's bottom is at 0.489, 0.011 above the ground. The wheel's radius is its whole
        // skin, so only the ground's 0.01 skin can close the gap, and it falls 0.001 short.
        BodyState wheelAt = At(0f, 0.5f - 0.2f - 0.011f);
        ContactInfo m = new ContactInfo();
        Narrowphase.Collide(ref m, ground, ref xfA, box, ref boxAt);
        Assert.Equal(0, m.pointCount);
        Narrowphase.Collide(ref m, ground, ref xfA, wheel, ref wheelAt);
        Assert.Equal(0, m.pointCount);
        // At a 0.021 gap, the bounds test is expected to agree with the narrow phase that nothing
        // touches.
        Assert.False(BoundsBox.TestOverlap(ground, 0, box, 0, ref xfA, ref boxAt));
    }

    [Fact]
    public void WheelOnBoxTouchesItsTopFaceOrItsCorner()
    {
        Polygon2 ground = Box(2f, 0.5f);
        CircleShape wheel = new CircleShape(0.2f, 1f);
        BodyState xfA = At(0f, 1f);
        // The wheel's bottom is at 0.303 + 0.2 = 0.503, so it is 0.003 into the ground's top face.
        BodyState onTop = At(-0.5f, 0.303f);
        // The centre lies (0.1, -0.1) from the ground's corner at (2, 0.5). That is about 0.141
        // away, inside 0.2 + 0.01, so the corner is hit and the normal runs along (1, -1).
        BodyState byCorner = At(2.1f, 0.4f);
        ContactInfo m = new ContactInfo();
        FixedArray2<Vector2> points;

        Narrowphase.Collide(ref m, ground, ref xfA, wheel, ref onTop);
        AssertNear(new Vector2(0f, -1f), WorldNormal(m, xfA, ground.Radius, onTop, wheel.Radius, out points));
        // Midway between the ground's skin (0.49) and the wheel's bottom (0.503).
        AssertNear(new Vector2(-0.5f, 0.4965f), points[0]);

        Narrowphase.Collide(ref m, ground, ref xfA, wheel, ref byCorner);
        AssertNear(Vector2.Normalize(new Vector2(1f, -1f)), WorldNormal(m, xfA, ground.Radius, byCorner, wheel.Radius, out points));
    }

    [Fact]
    public void WheelsTouchAlongTheLineOfTheirCentres()
    {
        CircleShape wheel = new CircleShape(0.2f, 1f);
        BodyState xfA = At(0f, 0f);
        // The centres are 0.3 apart, which is less than 0.2 + 0.2. Dividing (0.18, 0.24) by 0.3
        // gives the normal (0.6, 0.8).
        BodyState xfB = At(0.18f, 0.24f);
        ContactInfo m = new ContactInfo();
        Narrowphase.Collide(ref m, wheel, ref xfA, wheel, ref xfB);
        FixedArray2<Vector2> points;

        Assert.Equal(1, m.pointCount);
        AssertNear(new Vector2(0.6f, 0.8f), WorldNormal(m, xfA, wheel.Radius, xfB, wheel.Radius, out points));
        // A's surface is 0.2 along the normal and B's is 0.3 − 0.2 = 0.1 along it, so the midpoint
        // is 0.15 · (0.6, 0.8) = (0.09, 0.12).
        AssertNear(new Vector2(0.09f, 0.12f), points[0]);
    }

    [Fact]
    public void WheelOnTheFloorOfTheLevelLoopIsPushedUp()
    {
        EdgeShape floor = Floor();
        CircleShape wheel = new CircleShape(0.2f, 1f);
        BodyState xfA = At(0f, 0f);
        // The wheel's bottom is at 4.804 + 0.2 = 5.004, which is 0.004 past the floor line y = 5.
        BodyState xfB = At(2f, 4.804f);
        ContactInfo m = new ContactInfo();
        Narrowphase.Collide(ref m, floor, ref xfA, wheel, ref xfB);
        FixedArray2<Vector2> points;

        Assert.Equal(1, m.pointCount);
        AssertNear(new Vector2(0f, -1f), WorldNormal(m, xfA, floor.Radius, xfB, wheel.Radius, out points));
        // Midway between the edge's skin at 4.99 and the wheel's bottom at 5.004 gives 4.997.
        AssertNear(new Vector2(2f, 4.997f), points[0]);
    }

    [Fact]
    public void WheelPastTheEndOfAnEdgeTouchesItsEndVertex()
    {
        EdgeShape floor = Floor();
        CircleShape wheel = new CircleShape(0.2f, 1f);
        BodyState xfA = At(0f, 0f);
        // Edge 2 ends at (0, 5). The centre lies (-0.1, -0.1) from that vertex, about 0.141 away
        // and inside the wheel's reach, so a vertex contact of type Circles is expected instead of
        // a face contact.
        BodyState xfB = At(-0.1f, 4.9f);
        ContactInfo m = new ContactInfo();
        Narrowphase.Collide(ref m, floor, ref xfA, wheel, ref xfB);
        FixedArray2<Vector2> points;

        Assert.Equal(ManifoldType.Circles, m.type);
        AssertNear(Vector2.Normalize(new Vector2(-1f, -1f)), WorldNormal(m, xfA, floor.Radius, xfB, wheel.Radius, out points));
    }

    [Fact]
    public void BoxOnTheFloorAndAgainstTheWallOfTheLoopIsPushedOutAlongEachEdgeNormal()
    {
        Polygon room = new Polygon { new Vector2(0, 0), new Vector2(5, 0), new Vector2(5, 5), new Vector2(0, 5) };
        ChainShape walls = new ChainShape(room, true);
        EdgeShape edge = null;
        Polygon2 box = Box(0.25f, 0.25f);
        BodyState xfA = At(0f, 0f);
        // The box's bottom is at 4.754 + 0.25 = 5.004. The skins at 4.99 and 5.014 then put the
        // points at y = 5.002.
        BodyState onFloor = At(2f, 4.754f);
        // The box's right side is at 5.004, just past the wall x = 5 of child edge 1. The expected
        // normal (-1, 0) points back into the room.
        BodyState atWall = At(4.754f, 3f);
        ContactInfo m = new ContactInfo();
        FixedArray2<Vector2> points;

        walls.GetChildEdge(ref edge, 2);
        Narrowphase.Collide(ref m, edge, ref xfA, box, ref onFloor);
        Assert.Equal(2, m.pointCount);
        AssertNear(new Vector2(0f, -1f), WorldNormal(m, xfA, edge.Radius, onFloor, box.Radius, out points));
        Assert.Equal(5.002f, points[1].Y, 3);

        walls.GetChildEdge(ref edge, 1);
        Narrowphase.Collide(ref m, edge, ref xfA, box, ref atWall);
        Assert.Equal(2, m.pointCount);
        AssertNear(new Vector2(-1f, 0f), WorldNormal(m, xfA, edge.Radius, atWall, box.Radius, out points));
        Assert.True(BoundsBox.TestOverlap(walls, 1, box, 0, ref xfA, ref atWall));
        // Child 3 is the left wall at x = 0, far from a box near x = 5, so its bounds must not
        // overlap the box.
        Assert.False(BoundsBox.TestOverlap(walls, 3, box, 0, ref xfA, ref atWall));
    }

    [Fact]
    public void MassAndInertiaOfAnOffsetBoxAreAboutTheBodyOrigin()
    {
        Polygon2 box = new Polygon2(2f);
        // Rotating the box by 0.3 about its own centre leaves its centroid at (1, 0). Its polar
        // inertia about that centre does not change either, since w² + h² does not depend on the
        // angle.
        box.SetAsBox(0.5f, 1f, new Vector2(1f, 0f), 0.3f);
        float mass, inertia;
        Vector2 center;
        box.ComputeMass(out mass, out center, out inertia);

        Assert.Equal(4f, mass, 4);
        AssertNear(new Vector2(1f, 0f), center);
        // About its centre m (w^2 + h^2) / 12 = 5/3, moved out by 1: + m * 1.
        Assert.Equal(4f * 5f / 12f + 4f, inertia, 3);
    }

    [Fact]
    public void RayCastsReportTheEntryFractionAndTheFacingNormal()
    {
        BodyState xf = At(1f, 0f);
        float fraction;
        Vector2 normal;

        // The ray runs from x = -1 to x = 3, 4 long. The box centred at x = 1 has its left face at
        // 0.5, so the hit fraction is 1.5 / 4 = 0.375.
        Assert.True(Box(0.5f, 0.5f).RayCast(out fraction, out normal, new Vector2(-1f, 0f), new Vector2(3f, 0f), 1f, ref xf, 0));
        Assert.Equal(0.375f, fraction, 4);
        AssertNear(new Vector2(-1f, 0f), normal);
        // The maximum fraction of 0.3 stops the ray before the hit at 0.375, so no hit is
        // reported.
        Assert.False(Box(0.5f, 0.5f).RayCast(out fraction, out normal, new Vector2(-1f, 0f), new Vector2(3f, 0f), 0.3f, ref xf, 0));

        // The circle's centre is taken from xf, (1, 0). The ray goes down from y = -2 and meets
        // the top of the circle at y = -0.5 after 1.5 of its 4, again 0.375. The normal faces back
        // toward the start.
        Assert.True(new CircleShape(0.5f, 1f).RayCast(out fraction, out normal, new Vector2(1f, -2f), new Vector2(1f, 2f), 1f, ref xf, 0));
        Assert.Equal(0.375f, fraction, 4);
        AssertNear(new Vector2(0f, -1f), normal);

        BodyState origin = At(0f, 0f);
        // The ray starts outside the room at y = 6 and meets the floor line y = 5 halfway to y =
        // 4. The normal (0, 1) faces the ray's start.
        Assert.True(Floor().RayCast(out fraction, out normal, new Vector2(1f, 6f), new Vector2(1f, 4f), 1f, ref origin, 0));
        Assert.Equal(0.5f, fraction, 4);
        AssertNear(new Vector2(0f, 1f), normal);
    }

    [Fact]
    public void PolygonAreaIsSignedAndCxhMakesItCounterClockwise()
    {
        // Going up the left side and then right along the top runs clockwise in the usual math
        // orientation, so the signed area is -4.
        Polygon square = new Polygon { new Vector2(0, 0), new Vector2(0, 2), new Vector2(2, 2), new Vector2(2, 0) };
        Assert.Equal(-4f, square.GetArea());
        square.ForceCounterClockWise();
        Assert.Equal(4f, square.GetArea());
        Assert.True(square.IsCounterClockWise());
        AssertNear(new Vector2(1f, 1f), square.GetCentroid());
    }

    [Fact]
    public void CollinearSimplifyDropsPointsOnAnEdgeAndKeepsOneOfADuplicate()
    {
        Polygon outline = new Polygon { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(2, 2), new Vector2(0, 2) };
        // (1, 0) lies on the edge from (0, 0) to (2, 0) and is dropped. The repeated (2, 2) is
        // kept once. The tolerance 0 asks for exact collinearity.
        Polygon simple = PolygonUtil.CollinearSimplify(outline, 0f);
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2) }, simple);
        // Three points on one line enclose nothing, so all of them are dropped.
        Assert.Empty(PolygonUtil.CollinearSimplify(new Polygon { new Vector2(0, 0), new Vector2(1, 1), new Vector2(2, 2) }, 0f));
    }

    [Fact]
    public void ConcavePolygonIsPartitionedIntoConvexPiecesOfTheSameArea()
    {
        // A U shape, given clockwise.
        Polygon u = new Polygon { new Vector2(0, 3), new Vector2(1, 3), new Vector2(1, 1), new Vector2(2, 1), new Vector2(2, 3), new Vector2(3, 3), new Vector2(3, 0), new Vector2(0, 0) };
        // The U covers 3 · 3 minus a notch of 1 · 2, which is 7.
        List<Polygon> pieces = ConvexPartitioner.Partition(u);

        Assert.True(pieces.Count >= 3);
        Assert.Equal(7f, pieces.Sum(p => p.GetArea()), 4);
        foreach (Polygon piece in pieces)
        {
            for (int i = 0; i < piece.Count; i++)
            {
                // Every run of three consecutive vertices must turn with positive area. That makes
                // each piece convex and counter-clockwise in the sign convention the area test
                // shows.
                Assert.True(MathUtils.Area(piece[i], piece[piece.GetNextIndex(i)], piece[piece.GetNextIndex(piece.GetNextIndex(i))]) > 0f);
            }
        }
    }

    [Fact]
    public void ConvexPolygonWithTooManyVerticesIsHalved()
    {
        Polygon round = new Polygon();
        for (int i = 0; i < 12; i++)
        {
            // Twelve points on the unit circle, 30° apart, give the area 12/2 · sin 30° = 3.
            round.Add(new Vector2((float)Math.Cos(i * Math.PI / 6), (float)Math.Sin(i * Math.PI / 6)));
        }

        List<Polygon> pieces = ConvexPartitioner.Partition(round);
        // The two pieces share both vertices of the cut, so the 12 corners become 12 + 2 = 14 = 7
        // + 7.
        Assert.Equal(new[] { 7, 7 }, pieces.Select(p => p.Count));
        Assert.Equal(3f, pieces.Sum(p => p.GetArea()), 4);
    }

    [Fact]
    public void HullsOfKnownPointsKeepOnlyTheCorners()
    {
        Polygon points = new Polygon { new Vector2(0, 0), new Vector2(1, 0.2f), new Vector2(2, 0), new Vector2(1.5f, 1), new Vector2(2, 2), new Vector2(1, 1), new Vector2(0, 2), new Vector2(0.5f, 1) };
        Vector2[] corners = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2) };

        Polygon wrapped = GiftWrapHull.ComputeHull(points);
        // The hull's start point and direction are not fixed here, so both sides are sorted before
        // comparing. Likewise only the absolute area is checked.
        Assert.Equal(corners.OrderBy(v => v.X).ThenBy(v => v.Y), wrapped.OrderBy(v => v.X).ThenBy(v => v.Y));
        Assert.Equal(4f, Math.Abs(wrapped.GetArea()));

        // A point given twice at a sharp corner is taken once.
        Polygon doubled = new Polygon { new Vector2(4, 1), new Vector2(0, 2), new Vector2(4, 1), new Vector2(0, 0) };
        // This expects one exact order and no repeated (4, 1).
        Assert.Equal(new[] { new Vector2(0, 2), new Vector2(4, 1), new Vector2(0, 0) }, GiftWrapHull.ComputeHull(doubled));

        // HullBuilder walks a simple outline in order and returns it counter-clockwise.
        Polygon outline = new Polygon { new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, 0.5f), new Vector2(2, 2), new Vector2(0, 2) };
        // The notch vertex (1, 0.5) is dropped. An area of +4 rather than -4 shows the
        // counter-clockwise result.
        Polygon built = HullBuilder.BuildHull(outline);
        Assert.Equal(corners.OrderBy(v => v.X).ThenBy(v => v.Y), built.OrderBy(v => v.X).ThenBy(v => v.Y));
        Assert.Equal(4f, built.GetArea());
    }

    [Fact]
    public void HullBuilderSkipsACollinearStart()
    {
        Polygon outline = new Polygon { new Vector2(0, 0), new Vector2(1, 1), new Vector2(2, 2), new Vector2(3, 3), new Vector2(3, 0) };
        // (1, 1) and (2, 2) lie on the line from (0, 0) to (3, 3) and are dropped. That leaves the
        // triangle (0, 0), (3, 3), (3, 0) with area 3 · 3 / 2 = 4.5.
        Polygon built = HullBuilder.BuildHull(outline);
        Assert.Equal(3, built.Count);
        Assert.Equal(4.5f, built.GetArea());
    }

    [Fact]
    public void LineIntersectionsOnKnownPoints()
    {
        Vector2 point;
        // The diagonals of the 2 x 2 square cross at its centre, (1, 1).
        Assert.True(LineIntersector.TrySegmentIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0), out point));
        AssertNear(new Vector2(1, 1), point);
        // The given points span only x 0..1, yet the lines y = x and y = 4 − x meet at (2, 2).
        // LineIntersection therefore treats its input as unbounded lines.
        AssertNear(new Vector2(2, 2), LineIntersector.LineIntersection(new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 4), new Vector2(1, 3)));

        List<Vector2> hits = new List<Vector2>();
        Vector2 from = new Vector2(-1f, 0.5f);
        Vector2 to = new Vector2(3f, 0.5f);
        // The horizontal line y = 0.5 crosses the box 0..2 x 0..1 through its left and right
        // sides.
        LineIntersector.CollectShapeIntersections(ref from, ref to, new BoundsBox(Vector2.Zero, new Vector2(2f, 1f)), ref hits);
        Assert.Equal(new[] { 0f, 2f }, hits.Select(h => h.X).OrderBy(x => x));

        Vector2 p = new Vector2(2, 3), s1 = Vector2.Zero, s2 = new Vector2(4, 0);
        // (2, 3) lies straight above the middle of the segment on the x axis, so the distance is
        // its height, 3.
        Assert.Equal(3f, LineIntersector.DistanceToSegment(ref p, ref s1, ref s2));
    }

    [Fact]
    public void SegmentTestsDifferOnTouchingEnds()
    {
        Vector2 point;
        // T junction: one segment ends on the other.
        Assert.False(LineIntersector.TrySegmentIntersection(new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, -1), new Vector2(1, 1), out point));
        // TryLineIntersectionCopy counts the touching end that TrySegmentIntersection rejects.
        Assert.True(LineIntersector.TryLineIntersectionCopy(new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, -1), new Vector2(1, 1), out point));
        // Stopping at x = 0.9 leaves the first segment short of x = 1, so TryLineIntersectionCopy
        // still limits itself to the segments' extent.
        Assert.False(LineIntersector.TryLineIntersectionCopy(new Vector2(0, 0), new Vector2(0.9f, 0), new Vector2(1, -1), new Vector2(1, 1), out point));
        // The lines y = 0 and y = 1 are parallel and never meet.
        Assert.False(LineIntersector.TryLineIntersectionCopy(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1), out point));
    }

    [Fact]
    public void QuadTreeFindsWhatItHolds()
    {
        QuadTreeNode<int> tree = new QuadTreeNode<int>(new BoundsBox(Vector2.Zero, new Vector2(16f, 16f)), 2, 4);
        List<TreeItem<int>> items = new List<TreeItem<int>>();
        for (int i = 0; i < 32; i++)
        {
            // Items fill four rows at y 0.25, 4.25, 8.25 and 12.25, each with eight 1 x 1 boxes
            // starting at x 0.25, 2.25, … 14.25.
            Vector2 min = new Vector2(i % 8 * 2f + 0.25f, i / 8 * 4f + 0.25f);
            items.Add(new TreeItem<int>(i, new BoundsBox(min, min + new Vector2(1f, 1f))));
            tree.Insert(items[i]);
        }

        // One item straddles the centre and stays in the root.
        TreeItem<int> middle = new TreeItem<int>(99, new BoundsBox(new Vector2(7.5f, 7.5f), new Vector2(8.5f, 8.5f)));
        tree.Insert(middle);
        Assert.True(tree.HasChildren());
        Assert.Same(tree, middle.Node);

        BoundsBox area = new BoundsBox(new Vector2(4f, 4f), new Vector2(8f, 9f));
        List<int> found = new List<int>();
        tree.QueryRect(item => { found.Add(item.Value); return true; }, ref area);
        // The area 4..8 x 4..9 catches the boxes starting at x 4.25 and 6.25 in the rows starting
        // at y 4.25 and 8.25, which are items 10, 11, 18 and 19. It also catches the straddling
        // item 99. Boxes starting at x 8.25 lie beyond x = 8.
        Assert.Equal(new[] { 10, 11, 18, 19, 99 }, found.OrderBy(v => v));

        tree.RemoveItem(items[11]);
        found.Clear();
        tree.QueryRect(item => { found.Add(item.Value); return true; }, ref area);
        Assert.DoesNotContain(11, found);
    }

    [Fact]
    public void QuadTreeRayCastStopsBeyondAClippedFraction()
    {
        QuadTreeNode<int> tree = new QuadTreeNode<int>(new BoundsBox(Vector2.Zero, new Vector2(16f, 16f)), 1, 4);
        for (int i = 0; i < 4; i++)
        {
            // The boxes sit at x 1..2, 5..6, 9..10 and 13..14, all within y 1..2, so the ray at y
            // = 1.5 runs through each of them.
            tree.Insert(new TreeItem<int>(i, new BoundsBox(new Vector2(i * 4f + 1f, 1f), new Vector2(i * 4f + 2f, 2f))));
        }

        RayCast ray = new RayCast { Start = new Vector2(0f, 1.5f), End = new Vector2(16f, 1.5f), MaxFraction = 1f };
        List<int> all = new List<int>();
        // Returning -1 leaves the ray at full length here, so all four boxes are reached.
        tree.CastRay((input, item) => { all.Add(item.Value); return -1f; }, ref ray);
        Assert.Equal(new[] { 0, 1, 2, 3 }, all.OrderBy(v => v));

        // The first hit clips the ray at x = 4: of the rest only the item before x = 4 is reached.
        List<int> clipped = new List<int>();
        // 0.25 of the 16-long ray ends it at x = 4.
        tree.CastRay((input, item) => { clipped.Add(item.Value); return 0.25f; }, ref ray);
        Assert.Equal(2, clipped.Count);
        Assert.Contains(0, clipped);
        Assert.DoesNotContain(1, clipped);
    }

    [Fact]
    public void VectorTypesHoldOneValuePerIndex()
    {
        Triple<int> triple = new Triple<int>();
        Quad<string> quad = new Quad<string>();
        Octet<float> octet = new Octet<float>();
        for (int i = 0; i < 8; i++)
        {
            octet.SetElement(i, i * 10f);
        }

        triple.SetComponent(2, 7);
        quad.SetComponent(3, "w");
        // Components not set keep their default values, 0 for int and null for string.
        Assert.Equal(new[] { 0, 0, 7 }, Enumerable.Range(0, 3).Select(triple.GetComponent));
        Assert.Equal("w", quad.GetComponent(3));
        Assert.Null(quad.GetComponent(0));
        Assert.Equal(50f, octet.GetElement(5));
    }

    [Fact]
    public void VectorTypesRefuseIndicesOutsideTheirSize()
    {
        Triple<int> triple = new Triple<int>();
        Assert.Throws<IndexOutOfRangeException>(() => triple.GetComponent(3));
        Assert.Throws<IndexOutOfRangeException>(() => triple.SetComponent(-1, 1));
        Assert.Throws<IndexOutOfRangeException>(() => new Quad<int>().GetComponent(4));
        // The valid indices run 0..2 for Triple, 0..3 for Quad and 0..7 for Octet. Anything else,
        // negative or too large, throws.
        Assert.Throws<IndexOutOfRangeException>(() => new Octet<int>().GetElement(8));
    }

    [Fact]
    public void CutterSplitsABoxIntoTwoBodiesWhoseAreasAddUp()
    {
        Context world = new Context(Vector2.Zero);
        Polygon square = new Polygon { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
        // The 2 x 2 square with density 1 weighs 4 and spans 2..4 on both axes, centred at (3, 3).
        Body body = BodyFactory.CreatePolygon(world, square, 1f, new Vector2(3f, 3f));
        body.SetBodyType(BodyType.Dynamic);
        body.LinearVelocity = new Vector2(1f, 0f);

        // A slanted cut across the box, from empty space to empty space.
        PolygonCutter.CutBodyAlongLine(world, new Vector2(1f, 2.5f), new Vector2(5f, 3.5f), 0f);

        List<Body> bodies = world.GetBodies();
        Assert.Equal(2, bodies.Count);
        // The cut body is taken out of the world and replaced by its two pieces.
        Assert.DoesNotContain(body, bodies);
        Assert.Equal(4f, bodies.Sum(b => b.Mass), 3);
        // The slanted line splits the box into two uneven pieces, and each is expected to weigh
        // more than 1.
        Assert.All(bodies, b => Assert.True(b.Mass > 1f));
        // The pieces keep the motion of the body they came from.
        Assert.All(bodies, b => Assert.Equal(new Vector2(1f, 0f), b.LinearVelocity));

        // A cut through two corners gives two halves.
        world = new Context(Vector2.Zero);
        body = BodyFactory.CreatePolygon(world, square, 1f, new Vector2(3f, 3f));
        body.SetBodyType(BodyType.Dynamic);
        // The line passes through the corners (2, 4) and (4, 2).
        PolygonCutter.CutBodyAlongLine(world, new Vector2(1f, 5f), new Vector2(5f, 1f), 0.05f);
        Assert.Equal(2, world.GetBodies().Count);
        // Each half is expected at or a little under half of the mass of 4.
        Assert.All(world.GetBodies(), b => Assert.InRange(b.Mass, 1.8f, 2f));
    }

    [Fact]
    public void CutterLeavesStaticBodiesAndCutsThatStartInside()
    {
        Context world = new Context(Vector2.Zero);
        Polygon square = new Polygon { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
        // This box is never made dynamic, and the test expects it to stay whole when the cut
        // crosses it.
        Body fixedBox = BodyFactory.CreatePolygon(world, square, 1f, new Vector2(3f, 3f));
        Body loose = BodyFactory.CreatePolygon(world, square, 1f, new Vector2(8f, 3f));
        loose.SetBodyType(BodyType.Dynamic);

        PolygonCutter.CutBodyAlongLine(world, new Vector2(1f, 3f), new Vector2(5f, 3f), 0f);
        // This cut starts at (8, 3), the centre of the loose box, and the test expects that box to
        // be left whole.
        PolygonCutter.CutBodyAlongLine(world, new Vector2(8f, 3f), new Vector2(10f, 3f), 0f);

        // Both original bodies remain, in their original order, and no pieces are added.
        Assert.Equal(new[] { fixedBox, loose }, world.GetBodies());
    }

    private static Body Ball(Context world, Vector2 position)
    {
        // Every ball is a dynamic circle of radius 0.5 with density 1, so two balls have equal
        // mass.
        Body body = BodyFactory.CreateBody(world);
        body.SetBodyType(BodyType.Dynamic);
        body.SetShape(new CircleShape(0.5f, 1f));
        body.SetPosition(position);
        return body;
    }

    [Fact]
    public void ForceFieldPullsTowardsItsPointsAndPushesWhenNegative()
    {
        Context world = new Context(Vector2.Zero);
        Body ball = Ball(world, Vector2.Zero);
        ForceField field = new ForceField(1f);
        field.World = world;
        field.AddPoint(new Vector2(2f, 0f));

        // Update alone is expected to change the velocity, without stepping the world. The point
        // lies along +X, so only X changes.
        field.Update(1f / 60f);
        Assert.True(ball.LinearVelocity.X > 0f);
        Assert.Equal(0f, ball.LinearVelocity.Y, 5);

        ball.LinearVelocity = Vector2.Zero;
        field.Strength = -1f;
        field.Update(1f / 60f);
        Assert.True(ball.LinearVelocity.X < 0f);
    }

    [Fact]
    public void ForceFieldPullsBodiesTogetherEquallyWithinItsRange()
    {
        Context world = new Context(Vector2.Zero);
        Body a = Ball(world, Vector2.Zero);
        // The balls are 2 apart and have equal mass. a is never added to the field, yet it is
        // pulled toward b, and b by the same amount toward a.
        Body b = Ball(world, new Vector2(2f, 0f));
        // far lies 10 from a and about 10.2 from b, and the test expects it not to move at all.
        Body far = Ball(world, new Vector2(0f, 10f));
        ForceField field = new ForceField(1f, 5f, 0f);
        field.World = world;
        field.AddBody(b);

        field.Update(1f / 60f);
        Assert.True(a.LinearVelocity.X > 0f);
        Assert.Equal(-a.LinearVelocity.X, b.LinearVelocity.X, 4);
        Assert.Equal(Vector2.Zero, far.LinearVelocity);
    }

    [Fact]
    public void WindPushesAlongItsDirectionAndAwayFromItsPoint()
    {
        Context world = new Context(Vector2.Zero);
        Body ball = Ball(world, new Vector2(1f, 1f));
        WindField wind = new WindField();
        wind.World = world;
        wind.Kind = ForceKind.Line;
        // Line wind pushes along its direction, here +X, and leaves Y at 0.
        wind.Direction = new Vector2(3f, 0f);

        wind.Update(1f / 60f);
        Assert.True(ball.LinearVelocity.X > 0f);
        Assert.Equal(0f, ball.LinearVelocity.Y, 5);

        ball.LinearVelocity = Vector2.Zero;
        wind.Kind = ForceKind.Point;
        // The point is 2 below the ball, since +Y is down, so pushing away from it gives the ball
        // a negative Y velocity, which is upward.
        wind.Position = new Vector2(1f, 3f);
        wind.Update(1f / 60f);
        Assert.True(ball.LinearVelocity.Y < 0f);
    }

    [Fact]
    public void ForceDecaysWithDistanceAndStopsAtItsReach()
    {
        Context world = new Context(Vector2.Zero);
        Body near = Ball(world, new Vector2(1f, 0f));
        Body far = Ball(world, new Vector2(5f, 0f));
        WindField wind = new WindField();
        wind.World = world;
        wind.Reach = 4f;

        // near sits 1 from the origin and far sits 5 from it. The expected values fit 1 − 1 / 4 =
        // 0.75 for near and 0 for far, which lies beyond the reach of 4.
        Assert.Equal(0.75f, wind.GetDecay(near), 4);
        Assert.Equal(0f, wind.GetDecay(far));
        wind.Update(1f / 60f);
        // A decay of 0 means far gets no push, while near does.
        Assert.Equal(Vector2.Zero, far.LinearVelocity);
        Assert.True(near.LinearVelocity.X > 0f);
    }
}
