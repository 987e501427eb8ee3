using Microsoft.Xna.Framework;

/// <summary>
/// Class StaticPlatform.
/// </summary>
public sealed class StaticPlatform : Hazard
{
    /// <summary>
    /// Initializes a new instance of the <see cref="StaticPlatform"/> class.
    /// </summary>
    /// <param name="aWorld">The context.</param>
    /// <param name="wPosition">The wPosition.</param>
    /// <param name="wSize">Size of the w.</param>
    /// <param name="wTileCount">The tile count.</param>
    public StaticPlatform(Context aWorld, Vector2 wPosition, Vector2 wSize, int wTileCount) : base(aWorld, wPosition, wSize, wTileCount, BodyType.Static)
    {
        // A static body never moves; the SolidPlatform faction is set once the base constructor
        // has built it.
        this.GetBody().SetUserData(Faction.SolidPlatform);
    }
}
