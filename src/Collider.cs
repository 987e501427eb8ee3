using System;
using Microsoft.Xna.Framework;

/// <summary>
/// A fixture: one shape attached to a body, with the friction, collision filter and callbacks that
/// contacts of this shape use. Its density is the shape's.
/// </summary>
public sealed class Collider
{
    public float Friction = 0.2f;
    public SortKey CollisionCategories = SortKey.All;
    public SortKey CollidesWith = SortKey.All;
    public bool Sensor;
    /// <summary>
    /// Begin-contact handler; its result enables or disables the new contact.
    /// </summary>
    public Callback OnCollision;
    /// <summary>
    /// End-contact handler, called with this fixture first.
    /// </summary>
    public Action<Collider, Collider> OnSeparation;

    private readonly Body body;
    private readonly Shape shape;

    internal Collider(Body body, Shape shape)
    {
        this.body = body;
        this.shape = shape;
    }

    public Body GetBody()
    {
        return body;
    }

    public Shape GetShape()
    {
        return shape;
    }

    public ShapeType GetShapeType()
    {
        return shape.ShapeType;
    }

    public bool IsSensor()
    {
        return Sensor;
    }

    /// <summary>
    /// The world bounds of one child of the shape (one edge of a chain) at the body's transform.
    /// </summary>
    public BoundsBox GetAABB(int childIndex)
    {
        BoundsBox box;
        shape.ComputeAABB(out box, ref body.state, childIndex);
        return box;
    }
}
