/// <summary>
/// Pre-solve handler of the world: called on every update of a non-sensor contact with the
/// previous manifold; it may disable the contact for this step with SetEnabled(false).
/// </summary>
public delegate void CollisionCallback(CollisionInfo contact, ref ContactInfo oldManifold);
