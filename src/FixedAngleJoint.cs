using System;
using FarseerPhysics.Dynamics.Joints;

/// <summary>
/// Keeps one body at a fixed angle (its angle when the joint was made) while it moves freely; the
/// player and the enemies use it to keep their upper box upright over the wheel.
/// </summary>
public sealed class FixedAngleJoint : Joint
{
    private float targetAngle;
    private float massFactor;
    private float impulse;

    public FixedAngleJoint(Body body) : base(body)
    {
        SetJointType(JointType.FixedAngle);
        targetAngle = body.GetRotation();
    }

    public float TargetAngle
    {
        get { return targetAngle; }
        set { targetAngle = value; }
    }

    public override float GetReactionTorque(float invDt)
    {
        return invDt * impulse;
    }

    internal override void InitializeVelocityConstraints(ref SolverData data)
    {
        Body body = GetBodyA();
        massFactor = body.InverseInertia > 0f ? 1f / body.InverseInertia : 0f;
        impulse = EngineFlags.EnableWarmstarting ? impulse * data.DtRatio : 0f;
        body.AngularVelocity += body.InverseInertia * impulse;
    }

    internal override void SolveVelocityConstraints(ref SolverData data)
    {
        Body body = GetBodyA();
        float lambda = -massFactor * body.AngularVelocity;
        impulse += lambda;
        body.AngularVelocity += body.InverseInertia * lambda;
    }

    internal override bool SolvePositionConstraints()
    {
        Body body = GetBodyA();
        float error = body.Sweep.Angle - targetAngle;
        if (body.InverseInertia > 0f)
        {
            body.Sweep.Angle -= MathUtils.Clamp(error, -EngineFlags.MaxAngularCorrection, EngineFlags.MaxAngularCorrection);
            body.SynchronizeTransform();
        }
        return Math.Abs(error) <= EngineFlags.AngularSlop;
    }
}
