/*
 * Ties one body so that its center plus its rotated anchor offset is held at localAnchorB, with an
 * optional angle limit and an angular motor. Each step, InitializeVelocityConstraints must run
 * first: it builds the effective mass, chooses limitState and warm starts from the stored
 * impulses. SolveVelocityConstraints then adds motor, limit and point impulses into impulse and
 * motorImpulse. SolvePositionConstraints corrects angle and position directly and reports whether
 * both are within tolerance. Setters for the limit and motor wake the bodies so that a sleeping
 * body picks up the change.
 */
#region References

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

#endregion

/// <summary>
/// Only one body takes part; terms for the other side are multiplied by zero or left out, so only
/// this body's mass and inertia count.
/// </summary>
public sealed class FixedRevoluteJoint : Joint
{
    private bool limitEnabled;

    private bool motorEnabled;

    /// <summary>
    /// Accumulated impulse kept across steps: X and Y for the point constraint, Z for the angle
    /// limit.
    /// </summary>
    private Vector3 impulse;

    /// <summary>
    /// Set in InitializeVelocityConstraints and read by both solve methods to pick the limit
    /// branch.
    /// </summary>
    private LimitState limitState;

    private float lowerLimit;

    /// <summary>
    /// Effective mass matrix built in InitializeVelocityConstraints and solved against velocity
    /// errors in SolveVelocityConstraints.
    /// </summary>
    private MassMatrix mass;

    private float maxMotorTorque;

    private float motorImpulse;

    /// <summary>
    /// Inverse of the body's inverse inertia, or 0 when that is 0; the position limit correction
    /// also uses it.
    /// </summary>
    private float motorMass;

    private float motorTarget;

    private float upperLimit;

    private Vector2 localAnchorB;

    private Vector2 anchorPoint;

    private float referenceAngle;

    public FixedRevoluteJoint(Body body, Vector2 anchorPoint, Vector2 localAnchorB) : base(body)
    {
        SetJointType(FarseerPhysics.Dynamics.Joints.JointType.FixedRevolute);
        SetAnchorPoint(anchorPoint);
        this.localAnchorB = localAnchorB;
        // The reference is the negated value of the body angle at construction, and GetJointAngle
        // measures from this reference.
        SetReferenceAngle(-GetBodyA().GetRotation());
        impulse = Vector3.Zero;
        limitState = LimitState.Inactive;
    }

    /// <summary>
    /// anchorPoint is in the body's frame, so this is where it currently sits in world space.
    /// </summary>
    public override Vector2 WorldAnchorA
    {
        get { return GetBodyA().GetWorldPoint(GetAnchorPoint()); }
    }

    public override Vector2 GetLocalAnchorB()
    {
        return localAnchorB;
    }

    public override void SetLocalAnchorB(Vector2 value)
    {
        localAnchorB = value;
    }

    public Vector2 GetAnchorPoint()
    {
        return anchorPoint;
    }

    public void SetAnchorPoint(Vector2 value)
    {
        anchorPoint = value;
    }

    public float GetReferenceAngle()
    {
        return referenceAngle;
    }

    public void SetReferenceAngle(float value)
    {
        referenceAngle = value;
    }

    /// <summary>
    /// If the body reads 0.3 at construction and Sweep.Angle later reads 0.5, this gives -0.5 + 0.3
    /// = -0.2, which is opposite in sign to the body's turn.
    /// </summary>
    public float GetJointAngle()
    {
        return 0 - GetBodyA().Sweep.Angle - GetReferenceAngle();
    }

    public float GetBodyAngularVelocity()
    {
        return GetBodyA().AngularVelocity;
    }

    public bool IsLimitEnabled()
    {
        return limitEnabled;
    }

    public void SetLimitEnabled(bool value)
    {
        WakeBodies();
        limitEnabled = value;
    }

    public float GetLowerLimit()
    {
        return lowerLimit;
    }

    public void SetLowerLimit(float value)
    {
        WakeBodies();
        lowerLimit = value;
    }

    public float GetUpperLimit()
    {
        return upperLimit;
    }

    public void SetUpperLimit(float value)
    {
        WakeBodies();
        upperLimit = value;
    }

    public bool IsMotorEnabled()
    {
        return motorEnabled;
    }

    public void SetMotorEnabled(bool value)
    {
        WakeBodies();
        motorEnabled = value;
    }

    public void SetMotorTarget(float value)
    {
        WakeBodies();
        motorTarget = value;
    }

    public float GetMotorTarget()
    {
        return motorTarget;
    }

    public void SetMaxMotorTorque(float value)
    {
        WakeBodies();
        maxMotorTorque = value;
    }

    public float GetMaxMotorTorque()
    {
        return maxMotorTorque;
    }

    public float GetMotorImpulse()
    {
        return motorImpulse;
    }

    public void SetMotorImpulse(float value)
    {
        WakeBodies();
        motorImpulse = value;
    }

    /// <summary>
    /// The stored impulse covers one step, so scaling by invDt gives a force: impulse (2, 0) at
    /// invDt 60 yields (120, 0).
    /// </summary>
    public override Vector2 GetReactionForce(float invDt)
    {
        return invDt * new Vector2(impulse.X, impulse.Y);
    }

    public override float GetReactionTorque(float invDt)
    {
        return invDt * impulse.Z;
    }

    internal override void InitializeVelocityConstraints(ref SolverData data)
    {
        Body body = GetBodyA();
        BodyState state;
        body.GetTransform(out state);
        // Anchor offset from the center of mass, rotated into world orientation; the solve methods
        // recompute it the same way.
        Vector2 anchorA = MathUtils.Multiply(ref state.Rotation, GetAnchorPoint() - body.GetLocalCenter());
        Vector2 anchorB = localAnchorB;
        float invMass = body.InverseMass;
        float invInertia = body.InverseInertia;
        // Symmetric 3x3 matrix with rows [invMass + invI*ay², -invI*ay*ax, -invI*ay], [.., invMass
        // + invI*ax², invI*ax], [.., .., invI]; the lower half is copied from the upper.
        mass.Col1.X = invMass + 0 + anchorA.Y * anchorA.Y * invInertia + anchorB.Y * anchorB.Y * 0;
        mass.Col2.X = -anchorA.Y * anchorA.X * invInertia - anchorB.Y * anchorB.X * 0;
        mass.Col3.X = -anchorA.Y * invInertia - anchorB.Y * 0;
        mass.Col1.Y = mass.Col2.X;
        mass.Col2.Y = invMass + 0 + anchorA.X * anchorA.X * invInertia + anchorB.X * anchorB.X * 0;
        mass.Col3.Y = anchorA.X * invInertia + anchorB.X * 0;
        mass.Col1.Z = mass.Col3.X;
        mass.Col2.Z = mass.Col3.Y;
        mass.Col3.Z = invInertia + 0;
        motorMass = invInertia + 0;
        if (motorMass > 0)
        {
            motorMass = 1 / motorMass;
        }
        // A disabled motor drops its accumulated impulse so it is not warm started.
        if (!motorEnabled)
        {
            motorImpulse = 0;
        }
        if (limitEnabled)
        {
            float jointAngle = 0 - body.Sweep.Angle - GetReferenceAngle();
            // Limits closer together than 0.06981317 radians are treated as equal, which locks the
            // angle and turns off the motor in SolveVelocityConstraints.
            if (Math.Abs(upperLimit - lowerLimit) < 0.06981317f)
            {
                limitState = LimitState.Equal;
            }
            else if (jointAngle <= lowerLimit)
            {
                // Z is cleared only when newly reaching this limit, so an impulse from another
                // state is not carried over, while one held at the same limit keeps warm starting.
                if (limitState != LimitState.AtLower)
                {
                    impulse.Z = 0;
                }
                limitState = LimitState.AtLower;
            }
            else if (jointAngle >= upperLimit)
            {
                if (limitState != LimitState.AtUpper)
                {
                    impulse.Z = 0;
                }
                limitState = LimitState.AtUpper;
            }
            else
            {
                // Between the limits, no limit impulse should remain.
                limitState = LimitState.Inactive;
                impulse.Z = 0;
            }
        }
        else
        {
            limitState = LimitState.Inactive;
        }
        // Warm start: the stored impulses are scaled by data.DtRatio and applied before solving.
        // Otherwise they are discarded.
        if (EngineFlags.EnableWarmstarting)
        {
            impulse *= data.DtRatio;
            motorImpulse *= data.DtRatio;
            Vector2 linearImpulse = new Vector2(impulse.X, impulse.Y);
            body.LinearVelocity -= invMass * linearImpulse;
            // Angular part: the torque from the linear impulse at the anchor, plus the motor and
            // limit impulses.
            body.AngularVelocity -= invInertia * (MathUtils.Cross(anchorA, linearImpulse)  + motorImpulse + impulse.Z);
        }
        else
        {
            impulse = Vector3.Zero;
            motorImpulse = 0;
        }
    }

    internal override void SolveVelocityConstraints(ref SolverData data)
    {
        Body body = GetBodyA();
        Vector2 velocity = body.LinearVelocity;
        float angularVelocity = body.AngularVelocity;

        Vector2 origin = Vector2.Zero;
        float invMass = body.InverseMass;
        float invInertia = body.InverseInertia;
        // Skipped while the limits are equal, because the limit then fixes the angle.
        if (motorEnabled && limitState != LimitState.Equal)
        {
            // Unclamped, this drives angularVelocity to -motorTarget. With w 0, target 2 and
            // invInertia 1: error -2, step 2, w becomes -2. With Dt 1/60 and maxMotorTorque 60,
            // the clamp holds the total at 1, so w only reaches -1.
            float motorError = 0 - angularVelocity - motorTarget;
            float motorStep = motorMass * -motorError;
            float oldImpulse = motorImpulse;
            float maxImpulse = data.Dt * maxMotorTorque;
            // The clamp bounds the accumulated impulse, and the step becomes whatever that total
            // actually grew by.
            motorImpulse = MathUtils.Clamp(motorImpulse + motorStep, -maxImpulse, maxImpulse);
            motorStep = motorImpulse - oldImpulse;
            angularVelocity -= invInertia * motorStep;
        }
        if (limitEnabled && limitState != LimitState.Inactive)
        {
            BodyState state;
            body.GetTransform(out state);
            Vector2 anchorA = MathUtils.Multiply(ref state.Rotation, GetAnchorPoint() - body.GetLocalCenter());
            Vector2 anchorB = localAnchorB;
            // Velocity error at the anchor, -(v + w × anchorA); the Cross(0, anchorB) term is
            // zero.
            Vector2 error = origin + MathUtils.Cross(0, anchorB) - velocity - MathUtils.Cross(angularVelocity, anchorA);
            float angularError = 0 - angularVelocity;
            Vector3 fullError = new Vector3(error.X, error.Y, angularError);
            // Solving with -fullError gives the impulse that cancels the linear and angular
            // velocity once it is subtracted below.
            Vector3 step = mass.Solve(-fullError);
            float lowerImpulse;
            Vector2 lowerStep;
            float upperImpulse;
            Vector2 upperStep;

            if (limitState == LimitState.Equal)
            {
                impulse += step;
            }
            else if (limitState == LimitState.AtLower)
            {
                // At the lower limit, the accumulated Z may not go negative. If it would, the
                // point constraint is solved alone and Z is released.
                lowerImpulse = impulse.Z + step.Z;
                if (lowerImpulse < 0)
                {
                    // The two-component overload gives only the linear impulse.
                    lowerStep = mass.Solve(-error);
                    step.X = lowerStep.X;
                    step.Y = lowerStep.Y;
                    // A step of -impulse.Z removes the previously applied limit impulse, leaving
                    // the total at zero.
                    step.Z = -impulse.Z;
                    impulse.X += lowerStep.X;
                    impulse.Y += lowerStep.Y;
                    impulse.Z = 0;
                }
                else
                {
                    impulse += step;
                }
            }
            else if (limitState == LimitState.AtUpper)
            {
                // Mirror of the lower case: at the upper limit, the accumulated Z may not become
                // positive.
                upperImpulse = impulse.Z + step.Z;
                if (upperImpulse > 0)
                {
                    upperStep = mass.Solve(-error);
                    step.X = upperStep.X;
                    step.Y = upperStep.Y;
                    step.Z = -impulse.Z;
                    impulse.X += upperStep.X;
                    impulse.Y += upperStep.Y;
                    impulse.Z = 0;
                }
                else
                {
                    impulse += step;
                }
            }
            Vector2 linearStep = new Vector2(step.X, step.Y);
            velocity -= invMass * linearStep;
            angularVelocity -= invInertia * (MathUtils.Cross(anchorA, linearStep) + step.Z);
        }
        else
        {
            // With no active limit, only the 2D point constraint is solved and Z is left alone.
            BodyState state;
            body.GetTransform(out state);
            Vector2 anchorA = MathUtils.Multiply(ref state.Rotation, GetAnchorPoint() - body.GetLocalCenter());
            Vector2 anchorB = localAnchorB;
            Vector2 error = origin + MathUtils.Cross(0, anchorB) - velocity - MathUtils.Cross(angularVelocity, anchorA);
            Vector2 step = mass.Solve(-error);
            impulse.X += step.X;
            impulse.Y += step.Y;
            velocity -= invMass * step;
            angularVelocity -= invInertia * MathUtils.Cross(anchorA, step);
        }
        body.LinearVelocity = velocity;
        body.AngularVelocity = angularVelocity;
    }

    /// <summary>
    /// Returns true when the linear error is at most 0.005 and the angular error is at most
    /// 0.034906585 radians; angularError stays 0 when no limit is active.
    /// </summary>
    internal override bool SolvePositionConstraints()
    {
        Body body = GetBodyA();
        float angularError = 0;
        float linearError, angle, limitImpulse, clampedError, lowerError, upperError;
        if (limitEnabled && limitState != LimitState.Inactive)
        {
            angle = 0 - body.Sweep.Angle - GetReferenceAngle();
            limitImpulse = 0;
            if (limitState == LimitState.Equal)
            {
                // Each pass corrects at most 0.13962634. With angle - lowerLimit = 0.2, the clamp
                // gives 0.13962634, and since motorMass times invInertia is 1, the joint angle
                // drops by that much. When invInertia is 0, nothing moves.
                clampedError = MathUtils.Clamp(angle - lowerLimit, -0.13962634f, 0.13962634f);
                limitImpulse = -motorMass * clampedError;
                angularError = Math.Abs(clampedError);
            }
            else if (limitState == LimitState.AtLower)
            {
                // angularError reports how far past the limit the angle is. The 0.034906585
                // allowance means only error beyond it is corrected: 0.1 below the limit becomes
                // -0.065, which raises the joint angle by 0.065.
                lowerError = angle - lowerLimit;
                angularError = -lowerError;
                lowerError = MathUtils.Clamp(lowerError + 0.034906585f, -0.13962634f, 0);
                limitImpulse = -motorMass * lowerError;
            }
            else if (limitState == LimitState.AtUpper)
            {
                // Mirror of the lower case, with the correction clamped to [0, 0.13962634].
                upperError = angle - upperLimit;
                angularError = upperError;
                upperError = MathUtils.Clamp(upperError - 0.034906585f, 0, 0.13962634f);
                limitImpulse = -motorMass * upperError;
            }
            body.Sweep.Angle -= body.InverseInertia * limitImpulse;
            // Refreshes the transform so the anchor computed next uses the corrected rotation.
            body.SynchronizeTransform();
        }
        BodyState state;
        body.GetTransform(out state);
        Vector2 anchorA = MathUtils.Multiply(ref state.Rotation, GetAnchorPoint() - body.GetLocalCenter());
        Vector2 anchorB = localAnchorB;
        // Zero when the center plus the rotated anchor offset equals localAnchorB.
        Vector2 positionError = Vector2.Zero + anchorB - body.Sweep.Center - anchorA;
        linearError = positionError.Length();
        float invMass = body.InverseMass;
        float invInertia = body.InverseInertia;
        Vector2 direction;
        float inverseMassSum, pointMass;
        Vector2 correction;
        // When the error is longer than 0.05 (squared 0.0025), the center first moves halfway
        // toward the target. Since correction is -positionError / invMass, the shift is 0.5 *
        // positionError: an error of (0.1, 0) shifts the center by 0.05. The error is then
        // recomputed.
        if (positionError.LengthSquared() > 0.0025f)
        {
            direction = positionError;
            direction.Normalize();
            inverseMassSum = invMass + 0;
            pointMass = 1 / inverseMassSum;
            correction = pointMass * -positionError;
            body.Sweep.Center -= 0.5F * invMass * correction;
            positionError = Vector2.Zero + anchorB - body.Sweep.Center - anchorA;
        }
        // Builds the 2x2 effective mass from invMass and the anchor's inertia terms; the second
        // inertia part is all zero.
        Scalar massPart = new Scalar(new Vector2(invMass + 0, 0), new Vector2(0, invMass + 0));
        Scalar inertiaPartA = new Scalar(new Vector2(invInertia * anchorA.Y * anchorA.Y, -invInertia * anchorA.X * anchorA.Y), new Vector2(-invInertia * anchorA.X * anchorA.Y, invInertia * anchorA.X * anchorA.X));
        Scalar inertiaPartB = new Scalar(new Vector2(0 * anchorB.Y * anchorB.Y, -0 * anchorB.X * anchorB.Y), new Vector2(-0 * anchorB.X * anchorB.Y, 0 * anchorB.X * anchorB.X));
        Scalar partialMatrix;
        Scalar.Add(ref massPart, ref inertiaPartA, out partialMatrix);
        Scalar effectiveMatrix;

        Scalar.Add(ref partialMatrix, ref inertiaPartB, out effectiveMatrix);
        // Solves K * impulse = -positionError, then applies the impulse to the center and, through
        // its torque at the anchor, to the angle.
        Vector2 linearImpulse = effectiveMatrix.Solve(-positionError);
        body.Sweep.Center -= body.InverseMass * linearImpulse;
        body.Sweep.Angle -= body.InverseInertia * MathUtils.Cross(anchorA, linearImpulse);
        body.SynchronizeTransform();
        return linearError <= 0.005F && angularError <= 0.034906585f;
    }
}
