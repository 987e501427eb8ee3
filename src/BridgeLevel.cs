/*
 * Builds one fixed layout in the constructor and leaves per-frame work to Level. The player is
 * placed first, then a StateMachine registered on the player as a hazard and a ViewportTracker
 * registered as a trigger, then one queued dialogue, a DropPlatform pickup, two
 * ScreenRelativeMover hazards and a Cannon, and last the camera centre and a disabled controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public sealed class BridgeLevel : Level
{
    public BridgeLevel(int levelIndex, string nameOfLevel, int round, int diff, EventKind save)
        : base(levelIndex, nameOfLevel, round, diff, save)
    {
        Player = new Actor(World, this, new Vector2(74, 405));
        Curtain = new StateMachine(new Point(50,450), this);
        Sign = new ViewportTracker(new Point(450,450), this);        

        Sign.AddChild(new Dialogue(150, Localizer.LookupString(159076781)));
        // The constructor never branches on round, so every round queues this same single line.
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159076836)));

        Pickups.Add(new DropPlatform(World, new Vector2(250, 475), new Vector2(50, 50), 10));
        
        Hazards.Add(new ScreenRelativeMover(World, new Vector2(50, 150), new Vector2(20, 20), 5));
        Hazards.Add(new ScreenRelativeMover(World, new Vector2(50, 250), new Vector2(20, 20), 5));
        // Of the hazards here, only the Cannon is given the level itself as an argument.
        Hazards.Add(new Cannon(World, new Vector2(250,300), new Vector2(20,20),5,10, this));
        Player.AddTrigger(Sign);
        Player.AddHazard(Curtain);        

        GetCamera().SetCenter(new Vector2(250, 250));
        Controller.SetEnabled(false);
    }

    public override void Update(GameTime gameTime, InputState inputState)
    {
        base.Update(gameTime, inputState);
    }

}
