/*
 * Implements a prismatic (sliding) joint that ties one body to a fixed world anchor, so the body
 * can move only along one direction and cannot turn away from its starting angle. The constructor
 * records the anchor, the axis and the starting rotation. Each step, InitializeVelocityConstraints
 * builds the effective-mass terms and warm-starts the accumulated impulses.
 * SolveVelocityConstraints then applies the motor, the sideways and angular constraints and the
 * optional translation limits to the body's velocity. SolvePositionConstraints rebuilds the same
 * terms from the current pose, pushes position drift back out, and reports whether the remaining
 * error is within tolerance.
 */
using System;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

// 平移移动
public sealed class LimitedPrismaticJoint : Joint
{
    // 保存约束矩阵
    private MassMatrix massMatrix;

    /// <summary>
    /// Angular terms of the axis row: the cross product of the axis with the arm from the fixed
    /// side (d + rA) and with the body's own arm rB; a1 is always multiplied by the fixed side's
    /// zero inverse inertia, so only a2 changes the result.
    /// </summary>
    private float a1;

    private float a2;

    private Vector2 axis;

    private bool enableLimit;

    private bool enableMotor;

    /// <summary>
    /// Impulses accumulated over the solver iterations of a step: X is the sideways impulse, Y the
    /// angular impulse and Z the limit impulse along the axis; the motor impulse is kept separately
    /// in motorImpulse.
    /// </summary>
    private Vector3 impulse;

    private LimitState limitState;

    private Vector2 localXAxis;

    private Vector2 localYAxis;

    private float lowerTranslation;

    private float maxMotorForce;

    /// <summary>
    /// After InitializeVelocityConstraints this holds the inverse of the effective mass along the
    /// axis, which turns a speed error into an impulse.
    /// </summary>
    private float motorMass;

    private float motorSpeed;

    private Vector2 perp;

    /// <summary>
    /// Body B's rotation at construction; the position solve drives the body's angle back to this
    /// value, which keeps the body from rotating.
    /// </summary>
    private float referenceAngle;

    /// <summary>
    /// Sideways counterparts of a1 and a2, taken against the perpendicular axis instead of the
    /// sliding axis.
    /// </summary>
    private float s1;

    private float s2;

    private float upperTranslation;

    private Vector2 localAnchorA;

    private Vector2 localAnchorB;

    private float motorImpulse;

    // 构造时，给定平移移动物体、锚点的世界坐标和平移的轴
    public LimitedPrismaticJoint(Body body, Vector2 worldAnchor, Vector2 direction) : base(body)
    {
        // 约束类型是：平移约束
        SetJointType(JointType.FixedPrismatic);

        // 第二个动体即为第一个动体
        SetBodyB(this.GetBodyA());
        // 固定的锚点
        this.SetLocalAnchorA(worldAnchor);
        // 动体上的锚点
        this.SetLocalAnchorB(GetBodyB().GetLocalPoint(worldAnchor));

        // The direction is stored as given and not normalized, so translations and limits are
        // measured in multiples of its length; a unit vector gives plain distances.
        this.localXAxis = direction;
        // Cross(1, x) turns the axis by a quarter turn, so an axis of (1,0) gives (0,1); this
        // perpendicular is the direction in which motion is forbidden.
        this.localYAxis = MathUtils.Cross(1f, this.localXAxis);
        this.referenceAngle = this.GetBodyB().GetRotation();
        this.limitState = LimitState.Inactive;
    }

    public Vector2 GetLocalAnchorA()
    {
        return this.localAnchorA;
    }

    public void SetLocalAnchorA(Vector2 anchor)
    {
        this.localAnchorA = anchor;
    }

    public override Vector2 GetLocalAnchorB()
    {
        return this.localAnchorB;
    }

    public override void SetLocalAnchorB(Vector2 anchor)
    {
        this.localAnchorB = anchor;
    }

    public override Vector2 WorldAnchorA
    {
        get
        {
            // The constructor stores the world anchor point in localAnchorA, so it is returned as
            // is; the fixed side has no body transform to apply.
            return this.localAnchorA;
        }
        set
        {
        }
    }

    public override Vector2 WorldAnchorB
    {
        get
        {
            // The constructor makes BodyA and BodyB the same body, so this maps the body-local
            // anchor B into world coordinates.
            return this.GetBodyA().GetWorldPoint(this.GetLocalAnchorB());
        }
    }

    // 返回：两个锚点的连线在直线方向的投影长度
    public float GetTranslation()
    {
        // 求动体上的锚点到固定锚点的向量
        Vector2 offset = GetBodyB().GetWorldPoint(GetLocalAnchorB()) - GetLocalAnchorA();

        // 求平移方向向量
        Vector2 direction = localXAxis;

        // 求两个向量的点积
        return Vector2.Dot(offset, direction);
    }

    /// <summary>
    /// The first term is zero because Cross(0, axis) is zero (the fixed axis does not rotate), and
    /// vA and Cross(0, rA) are zero, so the result reduces to axis · (vB + wB × rB). For example,
    /// with axis (1,0), vB (2,0) and wB 0 the speed is 2.
    /// </summary>
    public float GetJointSpeed()
    {
        // 获取动体的变换
        BodyState transform;
        GetBodyB().GetTransform(out transform);

        // 求两个锚点
        Vector2 rA = GetLocalAnchorA();
        // rB is the anchor's offset from the body's center of mass, rotated into world
        // orientation.
        Vector2 rB = MathUtils.Multiply(ref transform.Rotation, GetLocalAnchorB() - GetBodyB().GetLocalCenter());

        Vector2 pA = rA;

        // 求动体上锚点的世界坐标
        Vector2 pB = GetBodyB().Sweep.Center + rB;

        // 求锚点的相对向量
        Vector2 d = pB - pA;

        // 平移方向
        Vector2 direction = localXAxis;

        // 固定一端的速度为0
        Vector2 vA = Vector2.Zero;

        // 求动体的速度向量
        Vector2 vB = GetBodyB().LinearVelocity;

        // 求动体的角速度
        float wB = GetBodyB().AngularVelocity;

        return Vector2.Dot(d, MathUtils.Cross(0f, direction)) + Vector2.Dot(direction,
                vB + MathUtils.Cross(wB, rB)
                - vA
                - MathUtils.Cross(0f, rA));
    }

    // 是否有上下两个限制
    public bool IsLimitEnabled()
    {
        return this.enableLimit;
    }

    // 设置是否有上下两个限制
    public void SetLimitEnabled(bool enabled)
    {
        // Each setter that changes limits or motor settings wakes the bodies first, so a sleeping
        // body reacts to the new value.
        this.WakeBodies();
        this.enableLimit = enabled;
    }

    // 当前是否启用动力
    public bool IsMotorEnabled()
    {
        return this.enableMotor;
    }

    // 设置是否启用动力
    public void SetMotorEnabled(bool enabled)
    {
        this.WakeBodies();
        this.enableMotor = enabled;
    }

    // 获取/设置移动下界
    public float GetLowerLimit()
    {
        return this.lowerTranslation;
    }

    public void SetLowerLimit(float value)
    {
        this.WakeBodies();
        this.lowerTranslation = value;
    }

    // 获取/设置移动上界
    public float GetUpperLimit()
    {
        return this.upperTranslation;
    }

    public void SetUpperLimit(float value)
    {
        this.WakeBodies();
        this.upperTranslation = value;
    }

    // 获取/设置动力速度
    public float GetMotorSpeed()
    {
        return this.motorSpeed;
    }

    public void SetMotorSpeed(float value)
    {
        this.WakeBodies();
        this.motorSpeed = value;
    }

    // 设置最大动力
    public void SetMaxMotorForce(float value)
    {
        this.WakeBodies();
        this.maxMotorForce = value;
    }

    public float GetMaxMotorForce()
    {
        return this.maxMotorForce;
    }

    // 获取/设置动力冲量
    public float GetMotorImpulse()
    {
        return this.motorImpulse;
    }

    public void SetMotorImpulse(float value)
    {
        // Writes the accumulator directly without waking the bodies; warm starting in the next
        // InitializeVelocityConstraints reuses this value.
        this.motorImpulse = value;
    }

    // 获取/设置移动方向
    public Vector2 GetAxis()
    {
        return this.localXAxis;
    }

    public void SetAxis(Vector2 direction)
    {
        this.localXAxis = direction;
        // The perpendicular is recomputed so the pair stays orthogonal; both are copied into axis
        // and perp at the next InitializeVelocityConstraints.
        this.localYAxis = MathUtils.Cross(1f, this.localXAxis);
    }

    public override Vector2 GetReactionForce(float invDt)
    {
        // Converts the accumulated impulses to a force by multiplying by the inverse step time.
        // For example, impulse.X 0.5 with invDt 60 gives a force of 30 along the perpendicular,
        // plus the motor and limit impulses along the axis.
        return invDt * (this.impulse.X * this.perp + (this.GetMotorImpulse() +
                this.impulse.Z) * this.axis);
    }

    public override float GetReactionTorque(float invDt)
    {
        return invDt * this.impulse.Y;
    }

    // 初始化约束求解
    internal override void InitializeVelocityConstraints(ref SolverData data)
    {
        // 受约束的动体
        Body body = this.GetBodyB();

        // The fixed side has no body, so its center is the origin. SolvePositionConstraints later
        // reads LocalCenterA and LocalCenterB, so this method must run first in each step.
        this.LocalCenterA = Vector2.Zero;
        this.LocalCenterB = body.GetLocalCenter();

        BodyState transform;
        body.GetTransform(out transform);

        // 求两个锚点
        Vector2 rA = GetLocalAnchorA();
        Vector2 rB = MathUtils.Multiply(ref transform.Rotation, GetLocalAnchorB() - this.LocalCenterB);

        // 两锚点之间的向量
        Vector2 d = body.Sweep.Center + rB - rA;

        // 固定端的质量和转动惯量为0
        this.InvMassA = 0f;
        // Zero inverse mass and inertia on the fixed side make every A term drop out of the
        // effective masses, so only body B is ever moved.
        this.InvIA = 0f;

        this.InvMassB = body.InverseMass;
        this.InvIB = body.InverseInertia;

        // 平移方向
        this.axis = this.localXAxis;

        this.a1 = MathUtils.Cross(d + rA, this.axis);

        this.a2 = MathUtils.Cross(rB, this.axis);

        // 计算动力的等效质量
        this.motorMass = this.InvMassA + this.InvMassB + this.InvIA * this.a1 * this.a1 + this.InvIB * this.a2 * this.a2;

        // The value is inverted only when it is above a tiny threshold. If body B has zero inverse
        // mass and inertia, motorMass stays 0, so the motor step is 0 rather than a division by
        // zero.
        if (this.motorMass > 1.192093E-07f)
        {
            this.motorMass = 1f / this.motorMass;
        }

        // 垂直方向
        this.perp = this.localYAxis;

        this.s1 = MathUtils.Cross(d + rA, this.perp);

        this.s2 = MathUtils.Cross(rB, this.perp);

        // 计算约束矩阵
        float mA = this.InvMassA;
        float mB = this.InvMassB;
        float iA = this.InvIA;
        float iB = this.InvIB;
        float k11 = mA + mB + iA * this.s1 * this.s1 + iB * this.s2 * this.s2;
        float k12 = iA * this.s1 + iB * this.s2;
        float k13 = iA * this.s1 * this.a1 + iB * this.s2 * this.a2;
        float k22 = iA + iB;
        float k23 = iA * this.a1 + iB * this.a2;
        float k33 = mA + mB + iA * this.a1 * this.a1 + iB * this.a2 * this.a2;

        // The matrix is symmetric, with rows in the order sideways, angular, axis, matching
        // impulse X, Y and Z.
        this.massMatrix.Col1 = new Vector3(k11, k12, k13);
        this.massMatrix.Col2 = new Vector3(k12, k22, k23);
        this.massMatrix.Col3 = new Vector3(k13, k23, k33);
        if (this.enableLimit)
        {
            // 当前平移量：锚点之差在运动方向的投影
            float translation = Vector2.Dot(this.axis, d);

            // 上下界几乎相等
            if (Math.Abs(this.upperTranslation - this.lowerTranslation) < 0.01f)
            {
                // Bounds less than 0.01 apart are treated as a single fixed position. The limit
                // impulse is not reset here, and the solver may push in both directions.
                this.limitState = LimitState.Equal;
            }
            else if (translation <= this.lowerTranslation)
            {
                // 到达下界
                if (this.limitState != LimitState.AtLower)
                {
                    // Z is cleared only on entering a bound, so a body that stays at the same
                    // bound keeps warm-starting its limit impulse; the inactive branch clears Z
                    // every step.
                    this.limitState = LimitState.AtLower;
                    this.impulse.Z = 0f;
                }
            }
            else if (translation >= this.upperTranslation)
            {
                // 到达上界
                if (this.limitState != LimitState.AtUpper)
                {
                    this.limitState = LimitState.AtUpper;
                    this.impulse.Z = 0f;
                }
            }
            else
            {
                // 在正常范围内
                this.limitState = LimitState.Inactive;
                this.impulse.Z = 0f;
            }
        }
        else
        {
            this.limitState = LimitState.Inactive;
        }

        if (!this.enableMotor)
        {
            // Clearing the motor impulse keeps stale motor push out of warm starting and out of
            // GetReactionForce.
            this.SetMotorImpulse(0f);
        }

        // 热启动，已经建立的约束就更加容易起效
        if (EngineFlags.EnableWarmstarting)
        {
            // 按时间步长比例缩放此前累计的冲量
            this.impulse *= data.DtRatio;
            // DtRatio rescales last step's impulses when the step length changes; a ratio of 0.5
            // halves them.
            this.SetMotorImpulse(this.GetMotorImpulse() * data.DtRatio);

            // 约束力的冲量
            Vector2 p = this.impulse.X * this.perp + (this.GetMotorImpulse() + this.impulse.Z) *
                this.axis;

            // Angular impulse on B: the sideways impulse times s2, plus the angular impulse
            // directly, plus the axial impulse (motor and limit) times a2.
            float lB = this.impulse.X * this.s2 + this.impulse.Y + (this.GetMotorImpulse() + this.impulse.Z) * this.a2;

            // 速度变化
            body.LinearVelocity += this.InvMassB * p;
            // Only body B's velocity changes, because the fixed side has zero inverse mass.
            body.AngularVelocity += this.InvIB * lB;
        }
        else
        {
            // Without warm starting, every accumulator restarts from zero.
            this.impulse = Vector3.Zero;
            this.SetMotorImpulse(0f);
        }
    }

    // 每次迭代求解速度约束
    internal override void SolveVelocityConstraints(ref SolverData data)
    {
        Body body = this.GetBodyB();

        // 固定端的速度
        Vector2 vA = Vector2.Zero;
        float wA = 0f;

        // 线速度和角速度
        Vector2 vB = body.LinearVelocity;
        float wB = body.AngularVelocity;

        // In the Equal state the limit already holds the axis in both directions, so the motor is
        // skipped.
        if (this.enableMotor && this.limitState != LimitState.Equal)
        {
            float speed = Vector2.Dot(this.axis, vB - vA) + this.a2 * wB - this.a1 * wA;
            // For example, with motorMass 2, motorSpeed 1 and a current axis speed of 0.25, the
            // step is 2 × 0.75 = 1.5.
            float step = this.motorMass * (this.motorSpeed - speed);
            float oldImpulse = this.GetMotorImpulse();
            // The total motor impulse per step is capped by force times time; maxMotorForce 10
            // with Dt 1/60 allows about 0.167.
            float maxImpulse = data.Dt * this.maxMotorForce;

            // 限制动力冲量
            this.SetMotorImpulse(MathUtils.Clamp(this.GetMotorImpulse() + step, -maxImpulse, maxImpulse));
            // Only the change that survives the clamp is applied, so the accumulated motor impulse
            // never exceeds the cap.
            step = this.GetMotorImpulse() - oldImpulse;
            Vector2 p = step * this.axis;
            float lA = step * this.a1;
            float lB = step * this.a2;
            vA -= this.InvMassA * p;
            wA -= this.InvIA * lA;
            vB += this.InvMassB * p;
            wB += this.InvIB * lB;
        }

        // X is the anchor's sideways speed and Y the angular speed; the constraint drives both to
        // zero.
        Vector2 perpSpeed = new Vector2(Vector2.Dot(this.perp, vB - vA) + this.s2 * wB - this.s1 * wA, wB - wA);

        if (this.enableLimit && this.limitState != LimitState.Inactive)
        {
            float axisSpeed = Vector2.Dot(this.axis, vB - vA) + this.a2 * wB
                - this.a1 * wA;

            Vector3 speed3 = new Vector3(perpSpeed.X, perpSpeed.Y, axisSpeed);

            Vector3 prevImpulse = this.impulse;
            // Solves the full 3×3 system for the impulse change that would cancel sideways,
            // angular and axial speed together.
            Vector3 delta = this.massMatrix.Solve(-speed3);
            this.impulse += delta;

            if (this.limitState == LimitState.AtLower)
            {
                // At the lower bound the accumulated limit impulse may only push toward larger
                // translation (Z ≥ 0). At the upper bound it may only push back (Z ≤ 0). In the
                // Equal state Z is left unclamped.
                this.impulse.Z = Math.Max(this.impulse.Z, 0f);
            }
            else if (this.limitState == LimitState.AtUpper)
            {
                this.impulse.Z = Math.Min(this.impulse.Z, 0f);
            }

            // After Z is clamped, X and Y are solved again with the right side reduced by Col3's
            // first two entries times the actual change in Z, so they match the limit impulse that
            // was really applied.
            Vector2 rhs = -perpSpeed - (this.impulse.Z - prevImpulse.Z) *
                new Vector2(this.massMatrix.Col3.X, this.massMatrix.Col3.Y);

            Vector2 reduced = this.massMatrix.Solve(rhs) + new Vector2(prevImpulse.X, prevImpulse.Y);
            this.impulse.X = reduced.X;
            this.impulse.Y = reduced.Y;
            // delta becomes the total change over this iteration, including the re-solved X and Y,
            // and this is what gets applied to the body.
            delta = this.impulse - prevImpulse;
            Vector2 p = delta.X * this.perp + delta.Z * this.axis;
            float lB = delta.X * this.s2 + delta.Y + delta.Z * this.a2;
            vB += this.InvMassB * p;
            wB += this.InvIB * lB;
        }
        else
        {
            // 其他情况都是只解2维，即不用处理平移方向的限制
            Vector2 delta = this.massMatrix.Solve(-perpSpeed);
            this.impulse.X = this.impulse.X + delta.X;
            this.impulse.Y = this.impulse.Y + delta.Y;
            Vector2 p = delta.X * this.perp;
            float lB = delta.X * this.s2 + delta.Y;
            vB += this.InvMassB * p;
            wB += this.InvIB * lB;
        }

        // The body's velocities are written back only once, after the motor and the constraint
        // impulses have been combined locally.
        body.LinearVelocity = vB;
        body.AngularVelocity = wB;
    }

    internal override bool SolvePositionConstraints()
    {
        // 受约束的动体
        Body body = this.GetBodyB();

        // The fixed side sits at the origin with angle 0, so rotA is the identity and rA is
        // localAnchorA minus the LocalCenterA set during velocity initialization.
        Vector2 cA = Vector2.Zero;
        float aA = 0f;
        Vector2 cB = body.Sweep.Center;
        float aB = body.Sweep.Angle;
        float linearError = 0f;
        bool active = false;
        float limitCorrection = 0f;

        Scalar rotA = new Scalar(aA);
        Scalar rotB = new Scalar(aB);
        Vector2 rA = MathUtils.Multiply(ref rotA, this.GetLocalAnchorA() - this.LocalCenterA);
        Vector2 rB = MathUtils.Multiply(ref rotB, this.GetLocalAnchorB() - this.LocalCenterB);
        // d runs from the fixed anchor to body B's anchor, using the current sweep position and
        // angle rather than the transform.
        Vector2 d = cB + rB - cA - rA;

        // axis, a1 and a2 are rebuilt only when limits are enabled; InitializeVelocityConstraints
        // recomputes them next step in any case.
        if (this.enableLimit)
        {
            // 获取平移方向
            this.axis = MathUtils.Multiply(ref rotA, this.localXAxis);
            this.a1 = MathUtils.Cross(d + rA, this.axis);
            this.a2 = MathUtils.Cross(rB, this.axis);

            // 求当前平移量
            float translation = Vector2.Dot(this.axis, d);

            // 判断是否越过上下界
            if (Math.Abs(this.upperTranslation - this.lowerTranslation) < 0.01f)
            {
                // Each pass moves at most 0.2, so an offset of 0.5 from the bound is corrected by 0.2 this
                // pass.
                limitCorrection = MathUtils.Clamp(translation - this.lowerTranslation, -EngineFlags.MaxLinearCorrection, EngineFlags.MaxLinearCorrection);
                linearError = Math.Abs(translation - this.lowerTranslation);
                active = true;
            }
            else if (translation <= this.lowerTranslation)
            {
                // The clamp range [-max, 0] lets this correction only raise the translation, and
                // adding LinearSlop tolerates penetration up to the slop. Translation 0.3 below
                // the bound gives -0.3 + slop, capped at -max.
                limitCorrection = MathUtils.Clamp(translation - this.lowerTranslation + EngineFlags.LinearSlop, -EngineFlags.MaxLinearCorrection, 0f);
                linearError = this.lowerTranslation - translation;
                active = true;
            }
            else if (translation >= this.upperTranslation)
            {
                // This mirrors the lower-bound case: the correction lies in [0, max] and only
                // lowers the translation, with the slop subtracted.
                limitCorrection = MathUtils.Clamp(translation - this.upperTranslation - EngineFlags.LinearSlop, 0f, EngineFlags.MaxLinearCorrection);
                linearError = translation - this.upperTranslation;
                active = true;
            }
        }

        // 垂直方向求解
        this.perp = MathUtils.Multiply(ref rotA, this.localYAxis);
        this.s1 = MathUtils.Cross(d + rA, this.perp);
        this.s2 = MathUtils.Cross(rB, this.perp);

        Vector3 correction;
        // X is the anchor's sideways drift off the line; Y is the angle's drift from
        // referenceAngle.
        Vector2 error = new Vector2(Vector2.Dot(this.perp, d), aB - aA - this.referenceAngle);

        // The reported linear error is the larger of the limit violation and the sideways drift.
        // At the return it is compared with LinearSlop, and the angular error with 0.034906585.
        linearError = Math.Max(linearError, Math.Abs(error.X));
        float angularError = Math.Abs(error.Y);

        float mA = this.InvMassA; float mB = this.InvMassB; float iA = this.InvIA; 
        float iB = this.InvIB;

        if (active)
        {
            float k11 = mA + mB + iA * this.s1 * this.s1 + iB * this.s2 * this.s2;
            float k12 = iA * this.s1 + iB * this.s2;
            float k13 = iA * this.s1 * this.a1 + iB * this.s2 * this.a2;
            float k22 = iA + iB;
            float k23 = iA * this.a1 + iB * this.a2;
            float k33 = mA + mB + iA * this.a1 * this.a1 + iB * this.a2 * this.a2;

            this.massMatrix.Col1 = new Vector3(k11, k12, k13);
            this.massMatrix.Col2 = new Vector3(k12, k22, k23);
            this.massMatrix.Col3 = new Vector3(k13, k23, k33);

            // The errors are negated so that solving K gives the position impulse that removes
            // them.
            Vector3 rhs = new Vector3(-error.X, -error.Y, -limitCorrection);
            correction = this.massMatrix.Solve(rhs);
        }
        else
        {
            float k11 = mA + mB + iA * this.s1 * this.s1 + iB * this.s2 * this.s2;
            float k12 = iA * this.s1 + iB * this.s2;
            float k22 = iA + iB;

            // Without an active limit only the upper 2×2 block is filled and solved; Col3 is not
            // rewritten here.
            this.massMatrix.Col1 = new Vector3(k11, k12, 0f);
            this.massMatrix.Col2 = new Vector3(k12, k22, 0f);

            Vector2 reduced = this.massMatrix.Solve(-error);
            correction.X = reduced.X;
            correction.Y = reduced.Y;
            correction.Z = 0f;
        }

        // 将修正量应用到动体的位置和角度
        Vector2 p = correction.X * this.perp + correction.Z * this.axis;
        float lB = correction.X * this.s2 + correction.Y + correction.Z * this.a2;
        // The correction is applied to body B alone, scaled by its inverse mass and inertia.
        cB += this.InvMassB * p;
        aB += this.InvIB * lB;

        body.Sweep.Center = cB;
        body.Sweep.Angle = aB;
        // Resynchronizing makes the body's transform match the updated sweep before other
        // constraints read it.
        body.SynchronizeTransform();

        // 误差是否在容许范围内
        return linearError <= EngineFlags.LinearSlop && angularError <= 0.034906585f;
    }
}
