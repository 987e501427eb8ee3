using System;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

/// <summary>
/// A two-body slider: body B's anchor stays on the line through body A's anchor along an axis fixed
/// in body A, and the two bodies keep the relative angle they had when joined; along the axis B
/// moves freely. GearJoint couples its translation.
/// </summary>
public sealed class PrismaticJoint : Joint
{
    private readonly Vector2 localAnchorA;
    private readonly Vector2 localAnchorB;
    private readonly Vector2 localAxis;
    private readonly float referenceAngle;
    private Vector2 impulse;
    private MassMatrix mass;
    private Vector2 perp;
    private float s1;
    private float s2;

    /// <summary>
    /// Anchors in each body's coordinates; the axis, a unit vector, in body A's.
    /// </summary>
    public PrismaticJoint(Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB, Vector2 localAxis) : base(bodyA, bodyB)
    {
        SetJointType(JointType.Prismatic);
        this.localAnchorA = localAnchorA;
        this.localAnchorB = localAnchorB;
        this.localAxis = localAxis;
        referenceAngle = bodyB.GetRotation() - bodyA.GetRotation();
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

    internal override void InitializeVelocityConstraints(ref SolverData data)
    {
        Prepare();
        if (EngineFlags.EnableWarmstarting)
        {
            impulse *= data.DtRatio;
            Apply(impulse, true);
        }
        else
        {
            impulse = Vector2.Zero;
        }
    }

    internal override void SolveVelocityConstraints(ref SolverData data)
    {
        Body bodyA = GetBodyA();
        Body bodyB = GetBodyB();
        // X is the speed across the axis, Y the relative spin; both are driven to zero.
        Vector2 speed = new Vector2(Vector2.Dot(perp, bodyB.LinearVelocity - bodyA.LinearVelocity) + s2 * bodyB.AngularVelocity - s1 * bodyA.AngularVelocity,
            bodyB.AngularVelocity - bodyA.AngularVelocity);
        Vector2 step = mass.Solve(-speed);
        impulse += step;
        Apply(step, true);
    }

    internal override bool SolvePositionConstraints()
    {
        Vector2 d = Prepare();
        // X is the distance of anchor B off the axis line, Y the drift from the reference angle.
        Vector2 error = new Vector2(Vector2.Dot(perp, d), GetBodyB().Sweep.Angle - GetBodyA().Sweep.Angle - referenceAngle);
        Apply(mass.Solve(-error), false);
        GetBodyA().SynchronizeTransform();
        GetBodyB().SynchronizeTransform();
        return Math.Abs(error.X) <= EngineFlags.LinearSlop && Math.Abs(error.Y) <= EngineFlags.AngularSlop;
    }

    /// <summary>
    /// The perpendicular, its lever arms and the 2x2 effective mass at the bodies' current pose;
    /// returns the offset of anchor B from anchor A.
    /// </summary>
    private Vector2 Prepare()
    {
        Body bodyA = GetBodyA();
        Body bodyB = GetBodyB();
        Vector2 rA = MathUtils.Multiply(ref bodyA.state.Rotation, localAnchorA - bodyA.GetLocalCenter());
        Vector2 rB = MathUtils.Multiply(ref bodyB.state.Rotation, localAnchorB - bodyB.GetLocalCenter());
        Vector2 d = bodyB.Sweep.Center + rB - bodyA.Sweep.Center - rA;
        perp = MathUtils.Cross(1f, GetAxis());
        s1 = MathUtils.Cross(d + rA, perp);
        s2 = MathUtils.Cross(rB, perp);
        float mA = bodyA.InverseMass, iA = bodyA.InverseInertia;
        float mB = bodyB.InverseMass, iB = bodyB.InverseInertia;
        mass.Col1 = new Vector3(mA + mB + iA * s1 * s1 + iB * s2 * s2, iA * s1 + iB * s2, 0f);
        mass.Col2 = new Vector3(iA * s1 + iB * s2, iA + iB, 0f);
        return d;
    }

    /// <summary>
    /// Applies a perpendicular and an angular impulse, equal and opposite on the two bodies, to
    /// their velocities or, in the position pass, to their positions.
    /// </summary>
    private void Apply(Vector2 step, bool toVelocity)
    {
        Body bodyA = GetBodyA();
        Body bodyB = GetBodyB();
        Vector2 p = step.X * perp;
        float lA = step.X * s1 + step.Y;
        float lB = step.X * s2 + step.Y;
        if (toVelocity)
        {
            bodyA.LinearVelocity -= bodyA.InverseMass * p;
            bodyA.AngularVelocity -= bodyA.InverseInertia * lA;
            bodyB.LinearVelocity += bodyB.InverseMass * p;
            bodyB.AngularVelocity += bodyB.InverseInertia * lB;
        }
        else
        {
            bodyA.Sweep.Center -= bodyA.InverseMass * p;
            bodyA.Sweep.Angle -= bodyA.InverseInertia * lA;
            bodyB.Sweep.Center += bodyB.InverseMass * p;
            bodyB.Sweep.Angle += bodyB.InverseInertia * lB;
        }
    }
}
