/*
 * Builds the cave layout in the constructor, passing an extra 7f to the Level base constructor
 * that the other levels here do not pass. The round number picks which fixed dialogue lines are
 * queued, and any other round gets one line chosen by DialogueBuilder from the save and the level
 * index. Platforms, a Bonus pickup and a path-following SpinnerEnemy are placed next, and the
 * camera and controller are set up last.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public sealed class CaveLevel : Level
{
    public CaveLevel(int levelIndex, string nameOfLevel, int round, int diff, EventKind save)
        : base(levelIndex, nameOfLevel, round, diff, 7f, save)
    {
        //create player at spawnpoint
        Player = new Actor(World, this, new Vector2(51, 200));        
        Curtain = new StateMachine(new Point(51, 305), this);
        Sign = new ViewportTracker(new Point(450,450), this);

        Sign.AddChild(new Dialogue(100, Localizer.LookupString(159076471)));
        
        if (round == 0)
        {
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159078318)));
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159078397)));
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159078338)));
            // In each scripted branch, only the last queued Dialogue is passed true.
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159078194), true));
        }
        else if (round == 1)
        {
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159078190), true));
        }
        else if (round == 2)
        {
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159078252)));
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159078065)));
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159078058), true));
        }
        else
        {
            // This covers every round other than 0, 1 and 2, negatives included, and queues
            // exactly one line instead of a sequence.
            Dialogues.Add(DialogueBuilder.PickLine(Save, levelIndex));
        }

        
        Pickups.Add(new Bonus(World, new Vector2(250, 475), new Vector2(50, 50), 10));
        
        // MovingPlatform takes the player's half length, so Player has to be built before any of
        // these hazards are added.
        Hazards.Add(new MovingPlatform(World, new Vector2(165, 415), new Vector2(20, 20), 3, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(120, 365), new Vector2(20, 20), 3, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(50, 315), new Vector2(20, 20), 5, Player.GetHalfLength()));
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250, 250), PathBuilder.Create(425, 225, 1)));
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
