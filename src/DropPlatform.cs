/// <summary>
/// A bonus whose physics body is tagged with the ScreenDropPlatform faction as user data.
/// </summary>
internal sealed class DropPlatform : Bonus
{
    public DropPlatform(Context context, Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Vector2 size, int value) : base(context, position, size, value)
    {
        GetBody().SetUserData(Faction.ScreenDropPlatform); 
    }
}
