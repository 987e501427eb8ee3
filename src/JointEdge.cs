	/// <summary>
	/// Doubly linked list node pairing a joint with a body.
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
