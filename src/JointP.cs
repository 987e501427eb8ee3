using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics.Joints;

	public sealed class GearJoint : Joint
	{
		#region Fields
		private JointJacobian jacobian;
		private float constant;

		private LimitedPrismaticJoint fixedPrismatic1;
		private LimitedPrismaticJoint fixedPrismatic2;
		private FixedRevoluteJoint fixedRevolute1;
		private FixedRevoluteJoint fixedRevolute2;
		private float impulse;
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
		/// The base gets jointA's bodies. The switches below then reassign BodyA and BodyB to the
		/// bodies the gear actually drives.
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
										// A two-body revolute or prismatic joint drives its second
										// body. A fixed joint has only BodyA, so the fixed cases
										// use that body instead.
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

						// The gear keeps coordinateA + Ratio * coordinateB at the value it has at
						// construction. For example, with angle A 0.5, ratio 2 and angle B 0.25,
						// the constant is 1.0. If A then turns +0.2, B must turn -0.1.
						constant = coordinateA + Ratio() * coordinateB;
		}
		#endregion

		#region Properties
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
		public override Vector2 GetReactionForce(float invDt)
		{
						// Only the second body's linear term is used. Dividing the impulse by the
						// step time (multiplying by invDt) turns it into a force.
						Vector2 force = impulse * jacobian.linearJacobian2;
						return invDt * force;
		}

		public override float GetReactionTorque(float invDt)
		{
						BodyState state;
						GetBodyB().GetTransform(out state);
						// r is the anchor's offset from the center of mass, rotated into world
						// space.
						Vector2 r = MathUtils.Multiply(ref state.Rotation, (LocalAnchor2() - GetBodyB().GetLocalCenter()));
						Vector2 force = impulse * jacobian.linearJacobian2;
						// The reported torque is the angular impulse minus the torque the linear
						// impulse already produces about the center.
						float torque = impulse * jacobian.angularJacobian2 - MathUtils.Cross(r, force);
						return invDt * torque;
		}

		internal override void InitializeVelocityConstraints(ref SolverData data)
		{
						Body bodyA = GetBodyA();
						Body bodyB = GetBodyB();
						float inverseMass = 0.0F;
						jacobian.Clear();
						// A revolute side adds only an angular term of -1 (+1 for a fixed revolute,
						// whose joint angle falls as its body turns). A prismatic side adds
						// -axis as the linear term and -(r × axis) as the angular term.
						if (revolute1 != null || fixedRevolute1 != null)
						{
										jacobian.angularJacobian1 = revolute1 != null ? -1.0F : 1.0F;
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
										Vector2 rA = MathUtils.Multiply(ref stateA.Rotation, (LocalAnchor1() - bodyA.GetLocalCenter()));
										float crossA = MathUtils.Cross(rA, axisA);
										jacobian.linearJacobian1 = -axisA;
										jacobian.angularJacobian1 = -crossA;
										inverseMass += bodyA.InverseMass + bodyA.InverseInertia * crossA * crossA;
						}

						if (revolute2 != null || fixedRevolute2 != null)
						{
										// The second side repeats the first with every Jacobian
										// term scaled by Ratio. That makes the effective-mass
										// terms scale by Ratio squared.
										jacobian.angularJacobian2 = revolute2 != null ? -Ratio() : Ratio();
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
						// If both bodies have zero inverse mass and inertia, mass stays 0, so the
						// solver applies no impulse instead of dividing by zero.
						mass = inverseMass > 0.0F ? 1.0F / inverseMass : 0.0F;
						// Warm starting reapplies last step's accumulated impulse before
						// iterating. With warm starting off, the impulse is reset so stale impulse
						// cannot leak into this step.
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
						// the running total in impulse feeds ReactionForce and ReactionTorque.
						float cdot = jacobian.Compute(bodyA.LinearVelocity, bodyA.AngularVelocity, bodyB.LinearVelocity, bodyB.AngularVelocity);
						float lambda = mass * -cdot;
						impulse += lambda;
						bodyA.LinearVelocity += bodyA.InverseMass * lambda * jacobian.linearJacobian1;
						bodyA.AngularVelocity += bodyA.InverseInertia * lambda * jacobian.angularJacobian1;
						bodyB.LinearVelocity += bodyB.InverseMass * lambda * jacobian.linearJacobian2;
						bodyB.AngularVelocity += bodyB.InverseInertia * lambda * jacobian.angularJacobian2;
		}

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
						// InitVelocityConstraints rather than recomputing them at the corrected
						// positions.
						float error = constant - (coordinateA + Ratio() * coordinateB);
						float lambda = mass * -error;
						bodyA.Sweep.Center += bodyA.InverseMass * lambda * jacobian.linearJacobian1;
						bodyA.Sweep.Angle += bodyA.InverseInertia * lambda * jacobian.angularJacobian1;
						bodyB.Sweep.Center += bodyB.InverseMass * lambda * jacobian.linearJacobian2;
						bodyB.Sweep.Angle += bodyB.InverseInertia * lambda * jacobian.angularJacobian2;
						// The transforms are resynced after moving center and angle, so later
						// reads of the joint coordinates see the corrected pose.
						bodyA.SynchronizeTransform();
						bodyB.SynchronizeTransform();
						// This method always returns true, so the solver counts this joint as
						// converged after a single correction.
						return true;
		}
		#endregion
	}

	public sealed class TextButton : MenuItem
	{
		#region Fields
		private bool highlighted;
		private bool clicked;
		private bool pressed;
		private string text;
		#endregion

		#region Constructors
		public TextButton(MenuScreen screen, Point position, string text) : base(screen)
		{
						pressed = false;
						highlighted = false;
						clicked = false;
						this.text = text;
						// The bounds come from the text measured at construction, truncated to
						// whole pixels. Changing Text later does not resize them until SetPosition
						// runs.
						Vector2 size = Font().MeasureString(this.text);
						Bounds(new Rectangle(position.X, position.Y, (int)size.X, (int)size.Y));
						TextPosition(new Vector2((float)Bounds().X, (float)Bounds().Y));
		}
		#endregion

		#region Properties
		public override void SetPosition(Point position)
		{
						Vector2 size = Font().MeasureString(text);
						Bounds(new Rectangle(position.X, position.Y, (int)size.X, (int)size.Y));
						TextPosition(new Vector2((float)Bounds().X, (float)Bounds().Y));
		}

		public override void SetCenteredY(int y)
		{
						// X is kept and the item is moved so its vertical middle sits at y. For
						// example, with height 20 and y = 100, the top becomes 90.
						SetPosition(new Point(Bounds().X, y - Height() / 2));
		}

		public override bool IsButton
		{
			get
			{
				return true;
			}
		}

		public override bool CanSelect
		{
			get
			{
				return true;
			}
		}

		public override bool IsClicked
		{
			get
			{
				return clicked;
			}
		}

		public override bool IsHighlighted
		{
			get
			{
				return highlighted;
			}
			set
			{
				highlighted = value;
			}
		}

		public string Text() {return text;}
		public void Text(string value) {text = value;}
		#endregion

		#region Methods
		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						// A mouse hover or menu selection draws the highlight colour. Otherwise, a
						// disabled button draws only its shadow.
						if (highlighted || IsSelected())
						{
										spriteBatch.DrawString(Font(), text, ShadowPosition(), Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha));
										spriteBatch.DrawString(Font(), text, TextPosition(), Color.Lerp(Color.Transparent, Theme().HighlightColor, alpha));
						}
						else
						{
										spriteBatch.DrawString(Font(), text, ShadowPosition(), Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha));
										if (!IsDisabled)
										{
														spriteBatch.DrawString(Font(), text, TextPosition(), Color.Lerp(Color.Transparent, Theme().TextColor, alpha));
										}
						}
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						// clicked is cleared every frame, so IsClicked is true only for the Update
						// in which the click landed.
						clicked = false;
						if (!IsDisabled)
						{
										highlighted = false;
										if (Bounds().Contains(input.MousePosition()))
										{
														highlighted = true;
										}

										// A click counts only when the pointer is inside Bounds in
										// the same frame.
										if (highlighted && input.IsMouseClicked())
										{
														clicked = true;
										}
						}
		}
		#endregion
	}

	public sealed class TextInputBox : MenuItem
	{

		#region Fields
		/// <summary>
		/// This string is appended after the text while the cursor blink is on.
		/// </summary>
		private string cursor = Localizer.GetString(159058732);
		private bool cursorVisible;
		private string text = string.Empty;
		private TimeSpan blinkTime;
		private int maxLength;
		#endregion

		#region Constructors
		public TextInputBox(MenuScreen screen, Point position, int maxLength) : base(screen)
		{
						this.maxLength = maxLength;
						Submitted = false;
						Vector2 size = Font().MeasureString(Localizer.GetString(159082153));
						// The box width is one sample string's width times maxLength. For example,
						// a 12-pixel string with maxLength 10 gives 120 pixels. The sample uses
						// the same string id that KeyToString returns for Keys.A.
						Bounds(new Rectangle(position.X, position.Y, (int)(size.X * this.maxLength), (int)size.Y));
		}
		#endregion

		#region Properties
		public override bool IsButton
		{
			get
			{
				return false;
			}
		}

		public override bool CanSelect
		{
			get
			{
				return false;
			}
		}

		public override bool IsClicked
		{
			get
			{
				return false;
			}
		}

		public override bool IsHighlighted
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public int MaxLength() {return maxLength;}
		public void MaxLength(int value) {maxLength = value;}
		public string Text() {return text;}
		public void Text(string value) {text = value;}
		#endregion

		#region Methods
		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						string shown = text;
						// The cursor is drawn only while there is room, so the drawn string never
						// exceeds maxLength characters.
						if (cursorVisible && shown.Length < maxLength)
						{
										shown += cursor;
						}

						spriteBatch.DrawString(Font(), shown, Position(), Theme().TextColor);
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						// Subtracting one second instead of zeroing keeps the leftover time, so
						// the blink period does not drift. For example, 1.016 s leaves 0.016 s.
						blinkTime += gameTime.ElapsedGameTime;
						if (blinkTime > TimeSpan.FromSeconds(1.0))
						{
										blinkTime -= TimeSpan.FromSeconds(1.0);
										cursorVisible = !cursorVisible;
						}

						List<Keys> keys = input.PressedKeys();
						string keyText = string.Empty;
						foreach (Keys key in keys)
						{
										// Only keys for which IsKeyPressed holds this frame are
										// acted on, even though every key in PressedKeys is
										// visited.
										if (input.IsKeyPressed(key))
										{
														if (key == Keys.Back)
														{
																		if (text.Length != 0)
																		{
																						text = text.Substring(0, text.Length - 1);
																		}
														}
														else
														{
																		if (key == Keys.Enter)
																		{
																						// Enter on empty text is ignored. Enter on non-empty
																						// text returns at once, so any keys after it in this
																						// frame's list are dropped.
																						if (text.Length > 0)
																						{
																										Submitted = true;
																										return;
																						}

																						continue;
																		}

																		keyText = KeyToString(key);
																		// The limit counts the mapped string's length. Keys
																		// that map to an empty string add nothing.
																		if (text.Length + keyText.Length <= maxLength)
																		{
																						text += keyText;
																		}
														}
										}
						}

						// A mouse click submits wherever the pointer is, because Bounds is not
						// checked here.
						if (input.IsMouseClicked() && text.Length > 0)
						{
										Submitted = true;
						}
		}

		/// <summary>
		/// After construction this class only ever sets this flag to true, so the caller must clear
		/// it to detect a later submission.
		/// </summary>
		public bool Submitted;
		#endregion

		/// <summary>
		/// Number-row and numpad digits return the same strings. Letters are mapped without
		/// checking shift state. Any other key returns an empty string.
		/// </summary>
		public string KeyToString(Keys key)
		{
						string result;
						switch (key)
						{
						case Keys.Space:
										result = Localizer.GetString(159080850);
										break;
						case Keys.D0:
										result = Localizer.GetString(159058708);
										break;
						case Keys.D1:
										result = Localizer.GetString(159063198);
										break;
						case Keys.D2:
										result = Localizer.GetString(159080948);
										break;
						case Keys.D3:
										result = Localizer.GetString(159063174);
										break;
						case Keys.D4:
										result = Localizer.GetString(159056962);
										break;
						case Keys.D5:
										result = Localizer.GetString(159056970);
										break;
						case Keys.D6:
										result = Localizer.GetString(159058866);
										break;
						case Keys.D7:
										result = Localizer.GetString(159058874);
										break;
						case Keys.D8:
										result = Localizer.GetString(159058850);
										break;
						case Keys.D9:
										result = Localizer.GetString(159058858);
										break;
						case Keys.NumPad0:
										result = Localizer.GetString(159058708);
										break;
						case Keys.NumPad1:
										result = Localizer.GetString(159063198);
										break;
						case Keys.NumPad2:
										result = Localizer.GetString(159080948);
										break;
						case Keys.NumPad3:
										result = Localizer.GetString(159063174);
										break;
						case Keys.NumPad4:
										result = Localizer.GetString(159056962);
										break;
						case Keys.NumPad5:
										result = Localizer.GetString(159056970);
										break;
						case Keys.NumPad6:
										result = Localizer.GetString(159058866);
										break;
						case Keys.NumPad7:
										result = Localizer.GetString(159058874);
										break;
						case Keys.NumPad8:
										result = Localizer.GetString(159058850);
										break;
						case Keys.NumPad9:
										result = Localizer.GetString(159058858);
										break;
						case Keys.A:
										result = Localizer.GetString(159082153);
										break;
						case Keys.B:
										result = Localizer.GetString(159058716);
										break;
						case Keys.C:
										result = Localizer.GetString(159058692);
										break;
						case Keys.D:
										result = Localizer.GetString(159058700);
										break;
						case Keys.E:
										result = Localizer.GetString(159058804);
										break;
						case Keys.F:
										result = Localizer.GetString(159058812);
										break;
						case Keys.G:
										result = Localizer.GetString(159058788);
										break;
						case Keys.H:
										result = Localizer.GetString(159058796);
										break;
						case Keys.I:
										result = Localizer.GetString(159058772);
										break;
						case Keys.J:
										result = Localizer.GetString(159058780);
										break;
						case Keys.K:
										result = Localizer.GetString(159058756);
										break;
						case Keys.L:
										result = Localizer.GetString(159058764);
										break;
						case Keys.M:
										result = Localizer.GetString(159058612);
										break;
						case Keys.N:
										result = Localizer.GetString(159058620);
										break;
						case Keys.O:
										result = Localizer.GetString(159058596);
										break;
						case Keys.P:
										result = Localizer.GetString(159058604);
										break;
						case Keys.Q:
										result = Localizer.GetString(159058580);
										break;
						case Keys.R:
										result = Localizer.GetString(159058588);
										break;
						case Keys.S:
										result = Localizer.GetString(159058564);
										break;
						case Keys.T:
										result = Localizer.GetString(159058572);
										break;
						case Keys.U:
										result = Localizer.GetString(159058676);
										break;
						case Keys.V:
										result = Localizer.GetString(159058684);
										break;
						case Keys.W:
										result = Localizer.GetString(159058660);
										break;
						case Keys.X:
										result = Localizer.GetString(159058668);
										break;
						case Keys.Y:
										result = Localizer.GetString(159058644);
										break;
						case Keys.Z:
										result = Localizer.GetString(159058652);
										break;
						default:
										result = string.Empty;
										break;
						}

						return result;
		}
	}

	/// <summary>
	/// The struct holds one row of the constraint Jacobian. Index 1 belongs to BodyA and index 2 to
	/// BodyB.
	/// </summary>
	internal struct JointJacobian
	{
		#region Fields
		public float angularJacobian1;
		public float angularJacobian2;
		public Vector2 linearJacobian1;
		public Vector2 linearJacobian2;
		#endregion

		#region Methods
		public void Clear()
		{
						linearJacobian1 = Vector2.Zero;
						angularJacobian1 = 0.0F;
						linearJacobian2 = Vector2.Zero;
						angularJacobian2 = 0.0F;
		}

		public void Set(Vector2 linear1, float angular1, Vector2 linear2, float angular2)
		{
						linearJacobian1 = linear1;
						angularJacobian1 = angular1;
						linearJacobian2 = linear2;
						angularJacobian2 = angular2;
		}

		public float Compute(Vector2 linear1, float angular1, Vector2 linear2, float angular2)
		{
						// This returns J·v: each body's linear velocity dotted with its linear
						// term, plus its angular velocity times its angular term.
						return ((Vector2.Dot(linearJacobian1, linear1) + angularJacobian1 * angular1) + Vector2.Dot(linearJacobian2, linear2)) + angularJacobian2 * angular2;
		}
		#endregion
	}

	public sealed class TextLabel : MenuItem
	{

		#region Fields
		private bool highlighted;
		private string text = string.Empty;
		#endregion

		#region Constructors
		public TextLabel(MenuScreen screen, Point position, string text) : base(screen)
		{
						this.text = text;
						Vector2 size = Font().MeasureString(this.text);
						Bounds(new Rectangle(position.X, position.Y, (int)size.X, (int)size.Y));
						TextPosition(new Vector2((float)Bounds().X, (float)Bounds().Y));
						highlighted = false;
		}
		#endregion

		public override bool IsButton
		{
			get
			{
				return false;
			}
		}

		public override bool CanSelect
		{
			get
			{
				return false;
			}
		}

		public override bool IsClicked
		{
			get
			{
				return false;
			}
		}

		public override bool IsHighlighted
		{
			get
			{
				return false;
			}
			set
			{
				highlighted = value;
			}
		}

		public string Text() {return text;}
		public void Text(string value) {text = value;}

		#region Methods
		public override void SetPosition(Point position)
		{
						Vector2 size = Font().MeasureString(text);
						Bounds(new Rectangle(position.X, position.Y, (int)size.X, (int)size.Y));
						TextPosition(new Vector2((float)Bounds().X, (float)Bounds().Y));
		}

		public override void SetCenteredY(int y)
		{
						SetPosition(new Point(Bounds().X, y - Height() / 2));
		}

		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						Color shadowColor = Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha);
						Color textColor = Color.Lerp(Color.Transparent, Theme().TextColor, alpha);
						if (highlighted)
						{
										textColor = Color.Lerp(Color.Transparent, Theme().HighlightColor, alpha);
						}

						spriteBatch.DrawString(Font(), text, ShadowPosition(), shadowColor);
						spriteBatch.DrawString(Font(), text, TextPosition(), textColor);
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						// A highlight set through IsHighlighted affects only draws made before the
						// next Update.
						highlighted = false;
		}
		#endregion
	}

	public sealed class CenteredButton : MenuItem
	{
		#region Fields
		private bool highlighted;
		private bool clicked;
		private bool pressed;
		private string text;
		#endregion

		#region Constructors
		public CenteredButton(MenuScreen screen, Point position, string text) : base(screen)
		{
						pressed = false;
						highlighted = false;
						clicked = false;
						this.text = text;
						Bounds(new Rectangle(position.X, position.Y, 168, 42));
						Vector2 size = Font().MeasureString(this.text);
						// The text is centred inside the fixed 168×42 box. For example, 60×20 text
						// at (100, 50) is drawn at (100 + 84 − 30, 50 + 21 − 10) = (154, 61).
						TextPosition(new Vector2(Bounds().X + Bounds().Width / 2 - size.X / 2.0F, Bounds().Y + Bounds().Height / 2 - size.Y / 2.0F));
		}
		#endregion

		public override void SetPosition(Point position)
		{
						// The size stays 168×42 whatever the text length, so long text can extend
						// past Bounds.
						Bounds(new Rectangle(position.X, position.Y, 168, 42));
						Vector2 size = Font().MeasureString(text);
						TextPosition(new Vector2(Bounds().X + Bounds().Width / 2 - size.X / 2.0F, Bounds().Y + Bounds().Height / 2 - size.Y / 2.0F));
		}

		public override void SetCenteredY(int y)
		{
						SetPosition(new Point(Bounds().X, y - Height() / 2));
		}

		public override bool IsButton
		{
			get
			{
				return true;
			}
		}

		public override bool CanSelect
		{
			get
			{
				return true;
			}
		}

		public override bool IsClicked
		{
			get
			{
				return clicked;
			}
		}

		public override bool IsHighlighted
		{
			get
			{
				return highlighted;
			}
			set
			{
				highlighted = value;
			}
		}

		public string Text() {return text;}
		public void Text(string value) {text = value;}

		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						if (highlighted || IsSelected())
						{
										spriteBatch.DrawString(Font(), text, ShadowPosition(), Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha));
										spriteBatch.DrawString(Font(), text, TextPosition(), Color.Lerp(Color.Transparent, Theme().HighlightColor, alpha));
						}
						else
						{
										spriteBatch.DrawString(Font(), text, ShadowPosition(), Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha));
										if (!IsDisabled)
										{
														spriteBatch.DrawString(Font(), text, TextPosition(), Color.Lerp(Color.Transparent, Theme().TextColor, alpha));
										}
						}
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						clicked = false;
						if (!IsDisabled)
						{
										highlighted = false;
										if (Bounds().Contains(input.MousePosition()))
										{
														highlighted = true;
										}

										if (highlighted && input.IsMouseClicked())
										{
														clicked = true;
										}
						}
		}
	}

	/// <summary>
	/// This is a doubly linked list node tying a joint to one of its bodies through Next and
	/// Previous.
	/// </summary>
	public sealed class JointEdge
	{
		#region Fields
		public Joint Joint;

		public JointEdge Next;

		public Body Body;

		public JointEdge Previous;
		#endregion
	}

	public sealed class CycleSelector : MenuItem
	{

		#region Fields
		private bool highlighted;
		private bool pressed;
		private string label;
		private int labelWidth;
		private List<string> options;
		private int selectedIndex;
		#endregion

		#region Constructors
		public CycleSelector(MenuScreen screen, Point position, string label, List<string> choices) : base(screen)
		{
						pressed = false;
						highlighted = false;
						this.label = label;
						selectedIndex = 0;
						options = new List<string>();
						// The width is the label width plus the widest option and the height is
						// the tallest option. This keeps the bounds fixed while cycling.
						int maxWidth = int.MinValue;
						int maxHeight = int.MinValue;
						Vector2 size = Font().MeasureString(this.label);
						labelWidth = (int)size.X;
						// The options are copied into a new list, so later changes to the caller's
						// list do not affect the selector.
						foreach (string option in choices)
						{
										options.Add(option);
										size = Font().MeasureString(option);
										if (size.X > maxWidth)
										{
														maxWidth = (int)size.X;
										}

										if (size.Y > maxHeight)
										{
														maxHeight = (int)size.Y;
										}
						}

						Bounds(new Rectangle(position.X, position.Y, maxWidth + labelWidth, maxHeight));
		}
		#endregion

		public override bool IsButton
		{
			get
			{
				return false;
			}
		}

		public override bool CanSelect
		{
			get
			{
				return true;
			}
		}

		public override bool IsClicked
		{
			get
			{
				return false;
			}
		}

		public override bool IsHighlighted
		{
			get
			{
				return highlighted;
			}
			set
			{
				highlighted = value;
			}
		}

		/// <summary>
		/// The value must be between 0 and the option count minus one, because SelectedText indexes
		/// the list directly.
		/// </summary>
		public int SelectedIndex {get {return selectedIndex;} set {selectedIndex = value;}}

		#region Methods
		public string SelectedText()
		{
						// The label and option are joined with no separator, so any spacing must
						// be part of the label.
						return label + options[selectedIndex];
		}

		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						if (highlighted || IsSelected())
						{
										spriteBatch.DrawString(Font(), SelectedText(), Position(), Color.Lerp(Color.Transparent, Theme().HighlightColor, alpha));
						}
						else
						{
										spriteBatch.DrawString(Font(), SelectedText(), Position(), Color.Lerp(Color.Transparent, Theme().TextColor, alpha));
						}
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						highlighted = false;
						if (Bounds().Contains(input.MousePosition()))
						{
										highlighted = true;
										if (input.IsMouseClicked())
										{
														// Clicks only move forward and wrap after the last
														// option. For example, with 3 options, index 2 goes
														// to 0.
														selectedIndex++;
														if (selectedIndex >= options.Count)
														{
																		selectedIndex = 0;
														}
										}
						}
		}
		#endregion
	}
