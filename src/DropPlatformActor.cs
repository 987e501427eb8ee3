/*
 * A Bonus tagged DropPlatform, which Actor.HandleContact pushes down on fast contacts.
 */
using Microsoft.Xna.Framework;

sealed class DropPlatformActor : Bonus
{

    public DropPlatformActor(Context context, Vector2 position, Vector2 mapSize, int width)
        : base(context, position, mapSize, width)
    {
        this.GetBody().SetUserData(Faction.DropPlatform);
    }
}
