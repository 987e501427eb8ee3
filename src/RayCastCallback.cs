using Microsoft.Xna.Framework;

/// <summary>
/// Called for each fixture a ray hits, with the hit point, the surface normal and the fraction of
/// the ray. The result steers the cast: -1 ignores the fixture, 0 stops, a fraction clips the ray
/// there, 1 goes on.
/// </summary>
public delegate float RayCastCallback(Collider fixture, Vector2 point, Vector2 normal, float fraction);
