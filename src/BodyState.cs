using Microsoft.Xna.Framework;

/// <summary>
/// A body's transform: the position of its origin and its rotation.
/// </summary>
public struct BodyState
{
    public Vector2 Position;
    public Scalar Rotation;

    public BodyState(Vector2 position, ref Scalar r)
    {
        Position = position;
        Rotation = r;
    }

    public void Set(Vector2 position, float angle)
    {
        Position = position;
        Rotation.Set(angle);
    }
}
