using Microsoft.Xna.Framework;

/// <summary>
/// The contact manifold of two shapes, in local form so that it can be re-evaluated as the bodies
/// move. Circles: localPoint is the centre of A, localNormal unused. FaceA: localNormal and
/// localPoint are a face of A in A's frame, the points are on B in B's frame. FaceB: the other way
/// round.
/// </summary>
public struct ContactInfo
{
    public FixedArray2<ManifoldPoint> points;
    public Vector2 localNormal;
    public Vector2 localPoint;
    public ManifoldType type;
    public int pointCount;
}
