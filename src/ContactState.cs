/*
 * Per-contact data holder for two bodies, with their shapes, radii, manifold, normal and
 * separation; the constructor fills every points slot, so no entry is null.
 */
using Microsoft.Xna.Framework;

public sealed class ContactState
{
    public Body bodyA;
    public Body bodyB;
    public float separation;
    public Scalar shapeA;
    public Vector2 pointA;
    public Vector2 pointB;
    public ContactInfo manifold;
    public Vector2 normal;
    public Scalar shapeB;
    public int pointCount;
    public float radiusA;
    public float radiusB;
    public float margin;
    public SimplexCache cache;
    public ContactPoint[] points = new ContactPoint[EngineFlags.MaxManifoldPoints];

    public ContactState()
    {
        for (int i = 0; i < EngineFlags.MaxManifoldPoints; i++)
        {
            points[i] = new ContactPoint();
        }
    }
}
