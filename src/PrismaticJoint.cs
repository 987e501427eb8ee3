using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

/// <summary>
/// The geometry of a two-body slider: an anchor on each body and an axis fixed in body A. It gives
/// the translation along the axis that GearJoint couples; it adds no constraint of its own.
/// </summary>
public sealed class PrismaticJoint : Joint
{
    private readonly Vector2 localAnchorA;
    private readonly Vector2 localAnchorB;
    private readonly Vector2 localAxis;

    /// <summary>
    /// Anchors in each body's coordinates; the axis, a unit vector, in body A's.
    /// </summary>
    public PrismaticJoint(Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB, Vector2 localAxis) : base(bodyA, bodyB)
    {
        SetJointType(JointType.Prismatic);
        this.localAnchorA = localAnchorA;
        this.localAnchorB = localAnchorB;
        this.localAxis = localAxis;
    }

    public Vector2 GetLocalAnchorA()
    {
        return localAnchorA;
    }

    public override Vector2 GetLocalAnchorB()
    {
        return localAnchorB;
    }

    public Vector2 GetLocalAxis()
    {
        return localAxis;
    }

    /// <summary>
    /// The axis in world coordinates.
    /// </summary>
    public Vector2 GetAxis()
    {
        return MathUtils.Multiply(ref GetBodyA().state.Rotation, localAxis);
    }

    /// <summary>
    /// How far anchor B lies from anchor A along the axis.
    /// </summary>
    public float GetTranslation()
    {
        Vector2 offset = GetBodyB().GetWorldPoint(localAnchorB) - GetBodyA().GetWorldPoint(localAnchorA);
        return Vector2.Dot(offset, GetAxis());
    }
}
