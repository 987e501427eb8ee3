/*
 * Couples two joints so that the first joint's coordinate plus Ratio times the second's stays at
 * the value it had when the gear was built. A coordinate is a joint angle for the revolute kinds
 * and a translation for the prismatic kinds. The constructor picks the moving body of each joint,
 * its anchor and its starting coordinate, and keeps the typed joint in the matching field.
 * InitializeVelocityConstraints builds the Jacobian and effective mass once per step, and
 * SolveVelocityConstraints and SolvePositionConstraints both reuse them. The impulse accumulated
 * during solving feeds the reaction queries.
 */
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics.Joints;

	public sealed class GearJoint : Joint
	{
		#region Fields
		/// <summary>
		/// Velocity Jacobian of the constraint, rebuilt each step by InitializeVelocityConstraints
		/// from the current body rotations.
		/// </summary>
		private JointJacobian jacobian;
		/// <summary>
		/// Target value of coordinate1 + ratio * coordinate2, fixed at construction. With ratio 2
		/// and starting coordinates 0.5 and 0.25 it is 1.0, so if the first joint moves to 0.7 the
		/// second is driven towards 0.15.
		/// </summary>
		private float constant;

		/// <summary>
		/// At most one of the four typed fields on each side is non-null. The solver methods test
		/// them in turn to pick that side's coordinate and Jacobian form.
		/// </summary>
		private LimitedPrismaticJoint fixedPrismatic1;
		private LimitedPrismaticJoint fixedPrismatic2;
		private FixedRevoluteJoint fixedRevolute1;
		private FixedRevoluteJoint fixedRevolute2;
		/// <summary>
		/// Impulse summed over the velocity iterations. It is kept between steps so that warm
		/// starting can apply it again.
		/// </summary>
		private float impulse;
		/// <summary>
		/// Effective mass: the inverse of the summed, weighted inverse masses of both sides, or
		/// zero when that sum is zero.
		/// </summary>
		private float mass;
		private PrismaticJoint prismatic1;
		private PrismaticJoint prismatic2;
		private RevoluteJoint revolute1;
		private RevoluteJoint revolute2;
		private float ratio;
		private Joint joint1;
		private Joint joint2;
		private Vector2 localAnchor1;
		private Vector2 localAnchor2;
		#endregion

		#region Constructors
		/// <summary>
		/// The base constructor only seeds the bodies from jointA. The switches below overwrite
		/// BodyA and BodyB with the moving body of each joint: body B for revolute and prismatic
		/// joints, body A for the fixed kinds, which hold a single body.
		/// </summary>
		public GearJoint(Joint jointA, Joint jointB, float gearRatio) : base(jointA.GetBodyA(), jointA.GetBodyB())
		{
						SetJointType(JointType.Gear);
						Joint1(jointA);
						Joint2(jointB);
						Ratio(gearRatio);
						JointType typeA = jointA.GetJointType();
						JointType typeB = jointB.GetJointType();
						float coordinateA = 0.0F;
						float coordinateB = 0.0F;
						switch (typeA)
						{
						case JointType.Revolute:
										SetBodyA(jointA.GetBodyB());
										revolute1 = (RevoluteJoint)jointA;
										LocalAnchor1(revolute1.GetLocalAnchorB());
										coordinateA = revolute1.GetJointAngle();
										break;
						case JointType.Prismatic:
										SetBodyA(jointA.GetBodyB());
										prismatic1 = (PrismaticJoint)jointA;
										LocalAnchor1(prismatic1.GetLocalAnchorB());
										coordinateA = prismatic1.GetTranslation();
										break;
						case JointType.FixedRevolute:
										SetBodyA(jointA.GetBodyA());
										fixedRevolute1 = (FixedRevoluteJoint)jointA;
										LocalAnchor1(fixedRevolute1.GetAnchorPoint());
										coordinateA = fixedRevolute1.GetJointAngle();
										break;
						case JointType.FixedPrismatic:
										SetBodyA(jointA.GetBodyA());
										fixedPrismatic1 = (LimitedPrismaticJoint)jointA;
										LocalAnchor1(fixedPrismatic1.GetLocalAnchorB());
										coordinateA = fixedPrismatic1.GetTranslation();
										break;
						}

						switch (typeB)
						{
						case JointType.Revolute:
										SetBodyB(jointB.GetBodyB());
										revolute2 = (RevoluteJoint)jointB;
										LocalAnchor2(revolute2.GetLocalAnchorB());
										coordinateB = revolute2.GetJointAngle();
										break;
						case JointType.Prismatic:
										SetBodyB(jointB.GetBodyB());
										prismatic2 = (PrismaticJoint)jointB;
										LocalAnchor2(prismatic2.GetLocalAnchorB());
										coordinateB = prismatic2.GetTranslation();
										break;
						case JointType.FixedRevolute:
										SetBodyB(jointB.GetBodyA());
										fixedRevolute2 = (FixedRevoluteJoint)jointB;
										LocalAnchor2(fixedRevolute2.GetAnchorPoint());
										coordinateB = fixedRevolute2.GetJointAngle();
										break;
						case JointType.FixedPrismatic:
										SetBodyB(jointB.GetBodyA());
										fixedPrismatic2 = (LimitedPrismaticJoint)jointB;
										LocalAnchor2(fixedPrismatic2.GetLocalAnchorB());
										coordinateB = fixedPrismatic2.GetTranslation();
										break;
						}

						// Storing the starting sum means SolvePositionConstraints measures drift
						// from the pose at construction, not from zero.
						constant = coordinateA + Ratio() * coordinateB;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The first coupled joint's anchor on BodyA, converted to world space. The setter ignores
		/// its value.
		/// </summary>
		public override Vector2 WorldAnchorA
		{
			get
			{
				return GetBodyA().GetWorldPoint(LocalAnchor1());
			}
			set
			{
			}
		}

		/// <summary>
		/// The second coupled joint's anchor on BodyB, converted to world space.
		/// </summary>
		public override Vector2 WorldAnchorB
		{
			get
			{
				return GetBodyB().GetWorldPoint(LocalAnchor2());
			}
		}

		public float Ratio() {return ratio;}
		public void Ratio(float value) {ratio = value;}
		public Joint Joint1() {return joint1;}
		public void Joint1(Joint value) {joint1 = value;}
		public Joint Joint2() {return joint2;}
		public void Joint2(Joint value) {joint2 = value;}
		public Vector2 LocalAnchor1() {return localAnchor1;}
		private void LocalAnchor1(Vector2 value) {localAnchor1 = value;}
		public Vector2 LocalAnchor2() {return localAnchor2;}
		private void LocalAnchor2(Vector2 value) {localAnchor2 = value;}
		#endregion

		#region Methods
		/// <summary>
		/// Only body B's linear Jacobian term is used, scaled by the accumulated impulse, and invDt
		/// turns impulse into force. With impulse 0.2 and invDt 60 the force is 12 times
		/// linearJacobian2.
		/// </summary>
		public override Vector2 GetReactionForce(float invDt)
		{
						Vector2 force = impulse * jacobian.linearJacobian2;
						return invDt * force;
		}

		/// <summary>
		/// Gives the angular part of the impulse minus the moment of the linear force about body
		/// B's centre, then scales it by invDt. The lever arm is LocalAnchor2 measured from the
		/// centre of mass and rotated into world space.
		/// </summary>
		public override float GetReactionTorque(float invDt)
		{
						BodyState state;
						GetBodyB().GetTransform(out state);
						Vector2 r = MathUtils.Multiply(ref state.Rotation, (LocalAnchor2() - GetBodyB().GetLocalCenter()));
						Vector2 force = impulse * jacobian.linearJacobian2;
						float torque = impulse * jacobian.angularJacobian2 - MathUtils.Cross(r, force);
						return invDt * torque;
		}

		internal override void InitializeVelocityConstraints(ref SolverData data)
		{
						Body bodyA = GetBodyA();
						Body bodyB = GetBodyB();
						float inverseMass = 0.0F;
						// Clearing first leaves the linear terms at zero for a revolute side,
						// which writes only its angular term.
						jacobian.Clear();
						// A revolute side adds only an angular term of -1 (+1 for a fixed revolute,
						// whose joint angle falls as its body turns). A prismatic side adds
						// -axis as the linear term and -(r × axis) as the angular term.
						if (revolute1 != null || fixedRevolute1 != null)
						{
										jacobian.angularJacobian1 = revolute1 != null ? -1.0F : 1.0F;
										// inverseMass sums J M⁻¹ Jᵀ side by side. A revolute side
										// contributes only its body's inverse inertia.
										inverseMass += bodyA.InverseInertia;
						}
						else
						{
										Vector2 axisA;
										if (prismatic1 != null)
										{
														axisA = prismatic1.GetAxis();
										}
										else
										{
														axisA = fixedPrismatic1.GetAxis();
										}

										BodyState stateA;
										bodyA.GetTransform(out stateA);
										// rA is the anchor's offset from body A's centre of mass,
										// rotated into world space. crossA is the lever by which
										// turning the body moves the anchor along the axis.
										Vector2 rA = MathUtils.Multiply(ref stateA.Rotation, (LocalAnchor1() - bodyA.GetLocalCenter()));
										float crossA = MathUtils.Cross(rA, axisA);
										jacobian.linearJacobian1 = -axisA;
										jacobian.angularJacobian1 = -crossA;
										inverseMass += bodyA.InverseMass + bodyA.InverseInertia * crossA * crossA;
						}

						if (revolute2 != null || fixedRevolute2 != null)
						{
										jacobian.angularJacobian2 = revolute2 != null ? -Ratio() : Ratio();
										// Every term on the second side carries ratio, so its
										// share of the mass grows with ratio squared. With ratio
										// 2, an inverse inertia of 0.5 adds 2.0.
										inverseMass += Ratio() * Ratio() * bodyB.InverseInertia;
						}
						else
						{
										Vector2 axisB;
										if (prismatic2 != null)
										{
														axisB = prismatic2.GetAxis();
										}
										else
										{
														axisB = fixedPrismatic2.GetAxis();
										}

										BodyState stateB;
										bodyB.GetTransform(out stateB);
										Vector2 rB = MathUtils.Multiply(ref stateB.Rotation, (LocalAnchor2() - bodyB.GetLocalCenter()));
										float crossB = MathUtils.Cross(rB, axisB);
										jacobian.linearJacobian2 = -Ratio() * axisB;
										jacobian.angularJacobian2 = -Ratio() * crossB;
										inverseMass += (Ratio() * Ratio() * (bodyB.InverseMass + bodyB.InverseInertia * crossB * crossB));
						}
						// When the sum is zero, as when neither body has inverse mass or inertia,
						// this avoids dividing by zero. A mass of 0 then makes every later lambda
						// zero.
						mass = inverseMass > 0.0F ? 1.0F / inverseMass : 0.0F;
						// Warm starting applies the previous step's impulse again before
						// iterating, so the solver starts near its last answer. Without it, the
						// total restarts at zero.
						if (EngineFlags.EnableWarmstarting)
						{
										bodyA.LinearVelocity += bodyA.InverseMass * impulse * jacobian.linearJacobian1;
										bodyA.AngularVelocity += bodyA.InverseInertia * impulse * jacobian.angularJacobian1;
										bodyB.LinearVelocity += bodyB.InverseMass * impulse * jacobian.linearJacobian2;
										bodyB.AngularVelocity += bodyB.InverseInertia * impulse * jacobian.angularJacobian2;
						}
						else
						{
										impulse = 0.0F;
						}
		}

		internal override void SolveVelocityConstraints(ref SolverData data)
		{
						Body bodyA = GetBodyA();
						Body bodyB = GetBodyB();
						// cdot is the rate at which the constraint drifts. lambda cancels it, and
						// the running total in impulse feeds GetReactionForce and GetReactionTorque.
						float cdot = jacobian.Compute(bodyA.LinearVelocity, bodyA.AngularVelocity, bodyB.LinearVelocity, bodyB.AngularVelocity);
						// lambda is the impulse that brings cdot to zero along the Jacobian. With
						// mass 0.5 and cdot 0.4 it is -0.2.
						float lambda = mass * -cdot;
						impulse += lambda;
						bodyA.LinearVelocity += bodyA.InverseMass * lambda * jacobian.linearJacobian1;
						bodyA.AngularVelocity += bodyA.InverseInertia * lambda * jacobian.angularJacobian1;
						bodyB.LinearVelocity += bodyB.InverseMass * lambda * jacobian.linearJacobian2;
						bodyB.AngularVelocity += bodyB.InverseInertia * lambda * jacobian.angularJacobian2;
		}

		/// <summary>
		/// Reads each side's current coordinate from its joint, checking revolute, fixed revolute,
		/// prismatic and fixed prismatic in that order. Both bodies' sweeps are then pushed along
		/// the stored Jacobian in proportion to the error.
		/// </summary>
		internal override bool SolvePositionConstraints()
		{
						Body bodyA = GetBodyA();
						Body bodyB = GetBodyB();
						float coordinateA = 0.0F;
						float coordinateB = 0.0F;
						if (revolute1 != null)
						{
										coordinateA = revolute1.GetJointAngle();
						}
						else
						{
										if (fixedRevolute1 != null)
										{
														coordinateA = fixedRevolute1.GetJointAngle();
										}
										else
										{
														if (prismatic1 != null)
														{
																		coordinateA = prismatic1.GetTranslation();
														}
														else
														{
																		if (fixedPrismatic1 != null)
																		{
																						coordinateA = fixedPrismatic1.GetTranslation();
																		}
														}
										}
						}

						if (revolute2 != null)
						{
										coordinateB = revolute2.GetJointAngle();
						}
						else
						{
										if (fixedRevolute2 != null)
										{
														coordinateB = fixedRevolute2.GetJointAngle();
										}
										else
										{
														if (prismatic2 != null)
														{
																		coordinateB = prismatic2.GetTranslation();
														}
														else
														{
																		if (fixedPrismatic2 != null)
																		{
																						coordinateB = fixedPrismatic2.GetTranslation();
																		}
														}
										}
						}

						// The position pass reuses the Jacobian and mass from
						// InitializeVelocityConstraints rather than recomputing them at the corrected
						// positions.
						float error = constant - (coordinateA + Ratio() * coordinateB);
						float lambda = mass * -error;
						bodyA.Sweep.Center += bodyA.InverseMass * lambda * jacobian.linearJacobian1;
						bodyA.Sweep.Angle += bodyA.InverseInertia * lambda * jacobian.angularJacobian1;
						bodyB.Sweep.Center += bodyB.InverseMass * lambda * jacobian.linearJacobian2;
						bodyB.Sweep.Angle += bodyB.InverseInertia * lambda * jacobian.angularJacobian2;
						// Transforms are rebuilt from the changed sweeps, so later reads of joint
						// angles and translations see the corrected poses.
						bodyA.SynchronizeTransform();
						bodyB.SynchronizeTransform();
						// Reports success whatever the size of the error.
						return true;
		}
		#endregion
	}
