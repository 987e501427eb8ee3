/*
 * Holds the linear and angular Jacobian terms of a one-dimensional constraint between two bodies,
 * and multiplies them by the bodies' velocities.
 */
using Microsoft.Xna.Framework;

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

		/// <summary>
		/// Returns J·v, the rate at which the constraint changes: both linear dot products plus
		/// each angular term times its angular velocity.
		/// </summary>
		public float Compute(Vector2 linear1, float angular1, Vector2 linear2, float angular2)
		{
						return ((Vector2.Dot(linearJacobian1, linear1) + angularJacobian1 * angular1) + Vector2.Dot(linearJacobian2, linear2)) + angularJacobian2 * angular2;
		}
		#endregion
	}
