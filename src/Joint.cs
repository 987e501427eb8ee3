using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

/// <summary>
/// Base of every joint: the one or two bodies it constrains, its kind, whether its bodies collide,
/// and the solver steps the world calls each step (velocity init, velocity iterations, position
/// iterations). A one-body joint ties its body to the world.
/// </summary>
public abstract class Joint
{
    internal readonly JointEdge edgeA = new JointEdge();
    internal readonly JointEdge edgeB = new JointEdge();

    /// <summary>
    /// Solver values of the two sides: centres of mass in body coordinates, inverse masses and
    /// inverse inertias.
    /// </summary>
    protected Vector2 LocalCenterA;
    protected Vector2 LocalCenterB;
    protected float InvMassA;
    protected float InvIA;
    protected float InvMassB;
    protected float InvIB;

    private Body bodyA;
    private Body bodyB;
    private JointType jointType;
    private bool collideConnected;

    protected Joint(Body bodyA)
    {
        this.bodyA = bodyA;
    }

    protected Joint(Body bodyA, Body bodyB)
    {
        this.bodyA = bodyA;
        this.bodyB = bodyB;
    }

    public Body GetBodyA()
    {
        return bodyA;
    }

    public void SetBodyA(Body body)
    {
        bodyA = body;
    }

    public Body GetBodyB()
    {
        return bodyB;
    }

    public void SetBodyB(Body body)
    {
        bodyB = body;
    }

    public JointType GetJointType()
    {
        return jointType;
    }

    public void SetJointType(JointType type)
    {
        jointType = type;
    }

    public bool GetCollideConnected()
    {
        return collideConnected;
    }

    /// <summary>
    /// Whether the two joined bodies collide with each other (false by default).
    /// </summary>
    public void SetCollideConnected(bool value)
    {
        collideConnected = value;
        if (bodyA != null)
        {
            bodyA.FlagContactsForFiltering();
        }
    }

    public void WakeBodies()
    {
        bodyA.SetAwake(true);
        if (bodyB != null)
        {
            bodyB.SetAwake(true);
        }
    }

    /// <summary>
    /// The anchor on body A in world coordinates; the base reports body A's origin.
    /// </summary>
    public virtual Vector2 WorldAnchorA
    {
        get { return bodyA.GetPosition(); }
        set { }
    }

    /// <summary>
    /// The anchor on body B in world coordinates; the base reports body B's origin (body A's for a
    /// one-body joint).
    /// </summary>
    public virtual Vector2 WorldAnchorB
    {
        get { return (bodyB ?? bodyA).GetPosition(); }
    }

    /// <summary>
    /// The joint's second anchor as it stores it; the base has none and reports zero.
    /// </summary>
    public virtual Vector2 GetLocalAnchorB()
    {
        return Vector2.Zero;
    }

    public virtual void SetLocalAnchorB(Vector2 value)
    {
    }

    /// <summary>
    /// The force the joint applied over the last step, given 1 / dt.
    /// </summary>
    public virtual Vector2 GetReactionForce(float invDt)
    {
        return Vector2.Zero;
    }

    public virtual float GetReactionTorque(float invDt)
    {
        return 0f;
    }

    internal virtual void InitializeVelocityConstraints(ref SolverData data)
    {
    }

    internal virtual void SolveVelocityConstraints(ref SolverData data)
    {
    }

    /// <summary>
    /// One position pass; true when the joint's error is within the slop.
    /// </summary>
    internal virtual bool SolvePositionConstraints()
    {
        return true;
    }
}
