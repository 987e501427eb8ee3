/*
 * Holds two bodies together at one shared anchor point, with an optional motor and angle limit.
 * The three steps must run in order within a step. InitializeVelocityConstraints sets the lever
 * arms rA and rB, the effective masses and limitState, and warm-starts the stored impulses.
 * SolveVelocityConstraints relies on those values and adds to the stored impulses through Apply.
 * SolvePositionConstraints then moves the bodies' sweeps directly to remove leftover drift in
 * angle and anchor separation.
 */
using System;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

/// <summary>
/// A hinge: an anchor point on body A and one on body B are kept together while the bodies turn
/// freely about it, with an optional motor driving the relative angular speed (body B against
/// body A) and optional limits on the relative angle.
/// </summary>
public sealed class RevoluteJoint : Joint
{
    private readonly Vector2 localAnchorA;
    private Vector2 localAnchorB;
    /// <summary>
    /// Subtracted in GetJointAngle. For example, with body A at 0.5 and body B at 1.2 at
    /// construction, this is 0.7 and the joint angle starts at 0.
    /// </summary>
    private float referenceAngle;
    private bool motorEnabled;
    private float motorSpeed;
    private float maxMotorTorque;
    /// <summary>
    /// The motor's angular impulse, summed across solves and kept between steps for warm starting;
    /// each solve clamps it to plus or minus Dt times maxMotorTorque.
    /// </summary>
    private float motorImpulse;
    /// <summary>
    /// Inverse of the combined rotational inverse inertias; 0 when neither body can turn, so the
    /// motor and the limit correction then do nothing.
    /// </summary>
    private float motorMass;
    private bool limitEnabled;
    private float lowerAngle;
    private float upperAngle;
    private LimitState limitState;
    /// <summary>
    /// X and Y hold the summed impulse at the anchor point, and Z holds the limit's angular
    /// impulse.
    /// </summary>
    private Vector3 impulse;
    private MassMatrix mass;
    /// <summary>
    /// Anchor offsets from each centre of mass, rotated into world axes; Apply and the velocity
    /// solve read them.
    /// </summary>
    private Vector2 rA;
    private Vector2 rB;

    /// <summary>
    /// The anchors are in each body's own coordinates; the joint angle is zero at construction.
    /// </summary>
    public RevoluteJoint(Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB) : base(bodyA, bodyB)
    {
        SetJointType(JointType.Revolute);
        this.localAnchorA = localAnchorA;
        this.localAnchorB = localAnchorB;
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

    public override void SetLocalAnchorB(Vector2 value)
    {
        localAnchorB = value;
    }

    public float GetReferenceAngle()
    {
        return referenceAngle;
    }

    public void SetReferenceAngle(float value)
    {
        referenceAngle = value;
    }

    public override Vector2 WorldAnchorA
    {
        get { return GetBodyA().GetWorldPoint(localAnchorA); }
    }

    public override Vector2 WorldAnchorB
    {
        get { return GetBodyB().GetWorldPoint(localAnchorB); }
    }

    /// <summary>
    /// Angle of body B relative to body A, zero at construction.
    /// </summary>
    public float GetJointAngle()
    {
        // Uses the sweep angles, so it sees the corrections made during position solving.
        return GetBodyB().Sweep.Angle - GetBodyA().Sweep.Angle - referenceAngle;
    }

    public bool IsMotorEnabled()
    {
        return motorEnabled;
    }

    public void SetMotorEnabled(bool value)
    {
        motorEnabled = value;
    }

    /// <summary>
    /// The relative angular speed (radians per second) the motor drives toward.
    /// </summary>
    public void SetMotorSpeed(float speed)
    {
        motorSpeed = speed;
    }

    public float GetMotorSpeed()
    {
        return motorSpeed;
    }

    public float GetMaxMotorTorque()
    {
        return maxMotorTorque;
    }

    public void SetMaxMotorTorque(float torque)
    {
        maxMotorTorque = torque;
    }

    public bool IsLimitEnabled()
    {
        return limitEnabled;
    }

    public void SetLimitEnabled(bool value)
    {
        limitEnabled = value;
    }

    public float GetLowerLimit()
    {
        return lowerAngle;
    }

    public float GetUpperLimit()
    {
        return upperAngle;
    }

    /// <summary>
    /// The range of the joint angle when limits are enabled.
    /// </summary>
    public void SetLimits(float lower, float upper)
    {
        lowerAngle = lower;
        upperAngle = upper;
    }

    public override Vector2 GetReactionForce(float invDt)
    {
        // Turns the summed impulse into a force. For example, an impulse of (0.2, 0) with invDt 60
        // gives (12, 0).
        return invDt * new Vector2(impulse.X, impulse.Y);
    }

    public override float GetReactionTorque(float invDt)
    {
        return invDt * (motorImpulse + impulse.Z);
    }

    internal override void InitializeVelocityConstraints(ref SolverData data)
    {
        Body bodyA = GetBodyA();
        Body bodyB = GetBodyB();
        // Local anchors are measured from the body origin, so the local centre is subtracted
        // before rotating.
        rA = MathUtils.Multiply(ref bodyA.state.Rotation, localAnchorA - bodyA.GetLocalCenter());
        rB = MathUtils.Multiply(ref bodyB.state.Rotation, localAnchorB - bodyB.GetLocalCenter());
        float mA = bodyA.InverseMass, iA = bodyA.InverseInertia;
        float mB = bodyB.InverseMass, iB = bodyB.InverseInertia;

        // Symmetric 3x3 effective mass of the point and angle constraints; Col2 and Col3 reuse
        // entries of Col1 and Col2 instead of recomputing them.
        mass.Col1 = new Vector3(mA + mB + rA.Y * rA.Y * iA + rB.Y * rB.Y * iB, -rA.Y * rA.X * iA - rB.Y * rB.X * iB, -rA.Y * iA - rB.Y * iB);
        mass.Col2 = new Vector3(mass.Col1.Y, mA + mB + rA.X * rA.X * iA + rB.X * rB.X * iB, rA.X * iA + rB.X * iB);
        mass.Col3 = new Vector3(mass.Col1.Z, mass.Col2.Z, iA + iB);
        motorMass = iA + iB > 0f ? 1f / (iA + iB) : 0f;

        if (!motorEnabled)
        {
            // A disabled motor carries no impulse into the warm start.
            motorImpulse = 0f;
        }
        if (limitEnabled)
        {
            float angle = GetJointAngle();
            // Limits closer together than twice the slop are treated as one fixed angle, which
            // locks the joint.
            if (Math.Abs(upperAngle - lowerAngle) < 2f * EngineFlags.AngularSlop)
            {
                limitState = LimitState.Equal;
            }
            else if (angle <= lowerAngle)
            {
                // Entering the lower limit from another state drops the old limit impulse, so an
                // impulse from the upper side is not warm-started here.
                if (limitState != LimitState.AtLower)
                {
                    impulse.Z = 0f;
                }
                limitState = LimitState.AtLower;
            }
            else if (angle >= upperAngle)
            {
                if (limitState != LimitState.AtUpper)
                {
                    impulse.Z = 0f;
                }
                limitState = LimitState.AtUpper;
            }
            else
            {
                limitState = LimitState.Inactive;
                // Strictly inside the range, the limit applies no impulse.
                impulse.Z = 0f;
            }
        }
        else
        {
            limitState = LimitState.Inactive;
        }

        if (EngineFlags.EnableWarmstarting)
        {
            // Rescales the impulses for a step of a different length; a DtRatio of 0 clears them.
            impulse *= data.DtRatio;
            motorImpulse *= data.DtRatio;
            Apply(new Vector2(impulse.X, impulse.Y), motorImpulse + impulse.Z);
        }
        else
        {
            impulse = Vector3.Zero;
            motorImpulse = 0f;
        }
    }

    internal override void SolveVelocityConstraints(ref SolverData data)
    {
        Body bodyA = GetBodyA();
        Body bodyB = GetBodyB();
        // With the angle locked, the motor has nothing to drive.
        if (motorEnabled && limitState != LimitState.Equal)
        {
            // For example, a relative speed of 2, a motorSpeed of 1.5 and a motorMass of 4 give a
            // change of -2 to the summed impulse before clamping.
            float speedError = bodyB.AngularVelocity - bodyA.AngularVelocity - motorSpeed;
            float maxImpulse = data.Dt * maxMotorTorque;
            float oldImpulse = motorImpulse;
            // The clamp applies to the running total, and only the change from oldImpulse is
            // applied.
            motorImpulse = MathUtils.Clamp(motorImpulse - motorMass * speedError, -maxImpulse, maxImpulse);
            Apply(Vector2.Zero, motorImpulse - oldImpulse);
        }

        // Relative velocity of the two anchor points, which the point constraint drives to zero.
        Vector2 pointSpeed = bodyB.LinearVelocity + MathUtils.Cross(bodyB.AngularVelocity, rB) - bodyA.LinearVelocity - MathUtils.Cross(bodyA.AngularVelocity, rA);
        if (limitEnabled && limitState != LimitState.Inactive)
        {
            float angularSpeed = bodyB.AngularVelocity - bodyA.AngularVelocity;
            Vector3 step = mass.Solve(-new Vector3(pointSpeed.X, pointSpeed.Y, angularSpeed));
            if (limitState == LimitState.Equal)
            {
                impulse += step;
            }
            else if ((limitState == LimitState.AtLower && impulse.Z + step.Z < 0f) || (limitState == LimitState.AtUpper && impulse.Z + step.Z > 0f))
            {
                // The limit would pull: release its impulse and solve the point alone.
                Vector2 reduced = mass.Solve(-pointSpeed + impulse.Z * new Vector2(mass.Col3.X, mass.Col3.Y));
                // A step Z of minus the stored impulse removes the limit's whole contribution.
                step = new Vector3(reduced.X, reduced.Y, -impulse.Z);
                impulse.X += reduced.X;
                impulse.Y += reduced.Y;
                impulse.Z = 0f;
            }
            else
            {
                impulse += step;
            }
            Apply(new Vector2(step.X, step.Y), step.Z);
        }
        else
        {
            // Without an active limit only the 2x2 point part is solved, and Z is left unchanged.
            Vector2 step = mass.Solve(-pointSpeed);
            impulse.X += step.X;
            impulse.Y += step.Y;
            Apply(step, 0f);
        }
    }

    internal override bool SolvePositionConstraints()
    {
        Body bodyA = GetBodyA();
        Body bodyB = GetBodyB();
        float mA = bodyA.InverseMass, iA = bodyA.InverseInertia;
        float mB = bodyB.InverseMass, iB = bodyB.InverseInertia;
        float angularError = 0f;
        if (limitEnabled && limitState != LimitState.Inactive)
        {
            float angle = GetJointAngle();
            float correction;
            if (limitState == LimitState.Equal)
            {
                // Pulls the angle toward lowerAngle, moving at most MaxAngularCorrection per call.
                correction = MathUtils.Clamp(angle - lowerAngle, -EngineFlags.MaxAngularCorrection, EngineFlags.MaxAngularCorrection);
                angularError = Math.Abs(correction);
            }
            else if (limitState == LimitState.AtLower)
            {
                angularError = lowerAngle - angle;
                // Corrects only when the angle is below lowerAngle by more than the slop. For
                // example, with lower 0 and angle -0.1, the correction is -0.1 plus the slop.
                correction = MathUtils.Clamp(angle - lowerAngle + EngineFlags.AngularSlop, -EngineFlags.MaxAngularCorrection, 0f);
            }
            else
            {
                angularError = angle - upperAngle;
                correction = MathUtils.Clamp(angle - upperAngle - EngineFlags.AngularSlop, 0f, EngineFlags.MaxAngularCorrection);
            }
            // The bodies turn by iA and iB times this impulse. Because motorMass is 1/(iA+iB), the
            // joint angle changes by exactly minus the correction.
            float limitImpulse = -motorMass * correction;
            bodyA.Sweep.Angle -= iA * limitImpulse;
            bodyB.Sweep.Angle += iB * limitImpulse;
            // Needed so that the anchor computation below sees the corrected rotations.
            bodyA.SynchronizeTransform();
            bodyB.SynchronizeTransform();
        }

        Vector2 anchorA = MathUtils.Multiply(ref bodyA.state.Rotation, localAnchorA - bodyA.GetLocalCenter());
        Vector2 anchorB = MathUtils.Multiply(ref bodyB.state.Rotation, localAnchorB - bodyB.GetLocalCenter());
        Vector2 separation = bodyB.Sweep.Center + anchorB - bodyA.Sweep.Center - anchorA;
        // Measured before the push, so the return value reports the error as this pass found it.
        float positionError = separation.Length();
        Scalar k = new Scalar(
            new Vector2(mA + mB + iA * anchorA.Y * anchorA.Y + iB * anchorB.Y * anchorB.Y, -iA * anchorA.X * anchorA.Y - iB * anchorB.X * anchorB.Y),
            new Vector2(-iA * anchorA.X * anchorA.Y - iB * anchorB.X * anchorB.Y, mA + mB + iA * anchorA.X * anchorA.X + iB * anchorB.X * anchorB.X));
        // The push that would cancel the separation if the motion were linear, shared between the
        // bodies by their inverse masses.
        Vector2 push = -k.Solve(separation);
        bodyA.Sweep.Center -= mA * push;
        bodyA.Sweep.Angle -= iA * MathUtils.Cross(anchorA, push);
        bodyB.Sweep.Center += mB * push;
        bodyB.Sweep.Angle += iB * MathUtils.Cross(anchorB, push);
        bodyA.SynchronizeTransform();
        bodyB.SynchronizeTransform();
        // angularError stays 0 when the limit is inactive, so only the separation then decides the
        // result.
        return positionError <= EngineFlags.LinearSlop && angularError <= EngineFlags.AngularSlop;
    }

    /// <summary>
    /// Applies a point impulse at the anchors and an angular impulse, equal and opposite on the
    /// two bodies.
    /// </summary>
    private void Apply(Vector2 linear, float angular)
    {
        Body bodyA = GetBodyA();
        Body bodyB = GetBodyB();
        // Equal and opposite: A receives minus the impulse and B receives plus it, both at their
        // lever arms.
        bodyA.LinearVelocity -= bodyA.InverseMass * linear;
        bodyA.AngularVelocity -= bodyA.InverseInertia * (MathUtils.Cross(rA, linear) + angular);
        bodyB.LinearVelocity += bodyB.InverseMass * linear;
        bodyB.AngularVelocity += bodyB.InverseInertia * (MathUtils.Cross(rB, linear) + angular);
    }
}
