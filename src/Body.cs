using System.Collections.Generic;
using Microsoft.Xna.Framework;

/// <summary>
/// A rigid body: its transform and sweep, velocities, mass computed from its fixtures, and the
/// lists of contacts and joints it takes part in. Positions are the body origin in simulation
/// units, +Y down.
/// </summary>
public sealed class Body
{
    /// <summary>
    /// The transform: origin position and rotation.
    /// </summary>
    public BodyState state;
    /// <summary>
    /// Centre of mass and angle, which the solver and the joints move; SynchronizeTransform
    /// rebuilds the transform from it.
    /// </summary>
    public BodyPosition Sweep;
    /// <summary>
    /// The world the body was last added to.
    /// </summary>
    internal Context world;
    internal ContactEdge ContactList;
    internal JointEdge JointList;
    internal readonly List<Collider> FixtureList = new List<Collider>();

    private BodyType bodyType;
    private Vector2 linearVelocity;
    private float angularVelocity;
    private float mass;
    private float inverseMass;
    private float inertia;
    private float inverseInertia;
    private object userData;

    public Body(Context world)
    {
        state.Set(Vector2.Zero, 0f);
        bodyType = BodyType.Static;
        world.AddBody(this);
    }

    public Vector2 LinearVelocity
    {
        get { return linearVelocity; }
        set
        {
            if (bodyType != BodyType.Static)
            {
                linearVelocity = value;
            }
        }
    }

    public float AngularVelocity
    {
        get { return angularVelocity; }
        set
        {
            if (bodyType != BodyType.Static)
            {
                angularVelocity = value;
            }
        }
    }

    public float Mass
    {
        get { return mass; }
    }

    public float InverseMass
    {
        get { return inverseMass; }
    }

    public float InverseInertia
    {
        get { return inverseInertia; }
    }

    public bool IsStatic
    {
        get { return bodyType == BodyType.Static; }
    }

    /// <summary>
    /// True while the body is in its world and takes part in the simulation.
    /// </summary>
    public bool Enabled { get; internal set; }

    /// <summary>
    /// The body origin, the same point as GetPosition().
    /// </summary>
    public Vector2 Position
    {
        get { return state.Position; }
    }

    public Vector2 WorldCenter
    {
        get { return Sweep.Center; }
    }

    public Vector2 GetPosition()
    {
        return state.Position;
    }

    /// <summary>
    /// Moves the body origin there, keeping angle and velocities. Allowed inside contact callbacks.
    /// </summary>
    public void SetPosition(Vector2 position)
    {
        SetTransform(position, Sweep.Angle);
    }

    public float GetRotation()
    {
        return Sweep.Angle;
    }

    public void SetRotation(float angle)
    {
        SetTransform(state.Position, angle);
    }

    private void SetTransform(Vector2 position, float angle)
    {
        state.Set(position, angle);
        Sweep.Center = MathUtils.Multiply(ref state, Sweep.LocalCenter);
        Sweep.Angle = angle;
    }

    public void GetTransform(out BodyState transform)
    {
        transform = state;
    }

    /// <summary>
    /// Rebuilds the transform from the sweep after the solver or a joint moved the sweep.
    /// </summary>
    public void SynchronizeTransform()
    {
        state.Rotation.Set(Sweep.Angle);
        state.Position = Sweep.Center - MathUtils.Multiply(ref state.Rotation, Sweep.LocalCenter);
    }

    /// <summary>
    /// The centre of mass in body coordinates.
    /// </summary>
    public Vector2 GetLocalCenter()
    {
        return Sweep.LocalCenter;
    }

    public Vector2 GetWorldPoint(Vector2 localPoint)
    {
        return MathUtils.Multiply(ref state, localPoint);
    }

    public Vector2 GetLocalPoint(Vector2 worldPoint)
    {
        return MathUtils.MultiplyT(ref state, worldPoint);
    }

    public Vector2 GetLocalPoint(ref Vector2 worldPoint)
    {
        return MathUtils.MultiplyT(ref state, worldPoint);
    }

    public BodyType GetBodyType()
    {
        return bodyType;
    }

    public void SetBodyType(BodyType type)
    {
        if (bodyType == type)
        {
            return;
        }
        bodyType = type;
        ResetMassData();
        if (type == BodyType.Static)
        {
            linearVelocity = Vector2.Zero;
            angularVelocity = 0f;
        }
        // A pair that became static-static must go; a new dynamic body finds its pairs next step.
        FlagContactsForFiltering();
    }

    /// <summary>
    /// Bodies never sleep here, so there is nothing to wake.
    /// </summary>
    public void SetAwake(bool awake)
    {
    }

    /// <summary>
    /// Applies an impulse at the centre of mass: the velocity changes at once by impulse / mass.
    /// </summary>
    public void ApplyForce(ref Vector2 impulse)
    {
        if (bodyType == BodyType.Dynamic)
        {
            linearVelocity += inverseMass * impulse;
        }
    }

    public void ApplyForce(Vector2 impulse)
    {
        ApplyForce(ref impulse);
    }

    public object GetUserData()
    {
        return userData;
    }

    public void SetUserData(object data)
    {
        userData = data;
    }

    /// <summary>
    /// Adds a fixture with a copy of the shape and updates the mass.
    /// </summary>
    public Collider SetShape(Shape shape)
    {
        Collider fixture = new Collider(this, shape.Clone());
        FixtureList.Add(fixture);
        ResetMassData();
        return fixture;
    }

    public void SetFriction(float friction)
    {
        foreach (Collider fixture in FixtureList)
        {
            fixture.Friction = friction;
        }
    }

    public void SetCollisionCategories(SortKey categories)
    {
        foreach (Collider fixture in FixtureList)
        {
            fixture.CollisionCategories = categories;
        }
        FlagContactsForFiltering();
    }

    public void SetCollidesWith(SortKey mask)
    {
        foreach (Collider fixture in FixtureList)
        {
            fixture.CollidesWith = mask;
        }
        FlagContactsForFiltering();
    }

    /// <summary>
    /// Adds the handler to the begin-contact callback of every fixture the body has.
    /// </summary>
    public void AddCollisionHandler(Callback handler)
    {
        foreach (Collider fixture in FixtureList)
        {
            fixture.OnCollision += handler;
        }
    }

    internal void FlagContactsForFiltering()
    {
        for (ContactEdge edge = ContactList; edge != null; edge = edge.Next)
        {
            edge.Contact.FlagForFiltering();
        }
    }

    /// <summary>
    /// Mass, centre of mass and inertia from the fixtures' shapes. A static body has infinite
    /// mass; a dynamic body without mass gets mass 1 so that it still falls.
    /// </summary>
    private void ResetMassData()
    {
        mass = 0f;
        inverseMass = 0f;
        inertia = 0f;
        inverseInertia = 0f;
        Vector2 localCenter = Vector2.Zero;
        if (bodyType == BodyType.Dynamic)
        {
            float originInertia = 0f;
            foreach (Collider fixture in FixtureList)
            {
                float shapeMass, shapeInertia;
                Vector2 shapeCenter;
                fixture.GetShape().ComputeMass(out shapeMass, out shapeCenter, out shapeInertia);
                mass += shapeMass;
                localCenter += shapeMass * shapeCenter;
                originInertia += shapeInertia;
            }
            if (mass > 0f)
            {
                localCenter /= mass;
                inertia = originInertia - mass * localCenter.LengthSquared();
            }
            else
            {
                mass = 1f;
            }
            inverseMass = 1f / mass;
            if (inertia > 0f)
            {
                inverseInertia = 1f / inertia;
            }
            else
            {
                inertia = 0f;
            }
        }
        Sweep.LocalCenter = localCenter;
        Sweep.Center = MathUtils.Multiply(ref state, localCenter);
    }
}
