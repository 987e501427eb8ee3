/*
 * Builds the forest level in the constructor. Rounds 0 and 5 get scripted dialogue sequences, and
 * every other round gets one line from DialogueBuilder. Two Particle effects on the player, with
 * 30- and 60-second spans, each carry a hint line. The spawn point, platforms, Bonus and spinner
 * use the cave level's coordinates, and this level also sets Features.BlocksJump before disabling
 * the controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

public sealed class ForestLevel : Level
{
    public ForestLevel(int levelIndex, string nameOfLevel, int round, int diff, EventKind save)
        : base(levelIndex, nameOfLevel, round, diff, save)
    {
        //create player at spawnpoint
        Player = new Actor(World, this, new Vector2(51,200));        
        Curtain = new StateMachine(new Point(51, 305), this);
        Sign = new ViewportTracker(new Point(450,450), this);        

        Sign.AddChild(new Dialogue(100, Localizer.LookupString(159076804)));
        if (round == 0)
        {
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159076731)));
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159076682)));
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159076527)));
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159076511), true));
        }
        else if (round == 5)
        {
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159076603)));
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159076572), true));
        }
        else
        {
            Dialogues.Add(DialogueBuilder.PickLine(Save, levelIndex));
        }

        // Each Particle is bound to the player with a TimeSpan and holds one Dialogue as its
        // action.
        Particle hint = new Particle(Player, TimeSpan.FromSeconds(30));
        hint.AddAction(new Dialogue(150, Localizer.LookupString(159076406)));
        Player.AddEffect(hint);

        // Reusing the variable does not lose the first Particle, because that one has already been
        // passed to AddEffect.
        hint = new Particle(Player, TimeSpan.FromSeconds(60));
        hint.AddAction(new Dialogue(150, Localizer.LookupString(159076390)));
        Player.AddEffect(hint);

        Pickups.Add(new Bonus(World, new Vector2(250, 475), new Vector2(50, 50), 10));
        Hazards.Add(new MovingPlatform(World, new Vector2(165, 415), new Vector2(20, 20), 3, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(120, 365), new Vector2(20, 20), 3, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(50, 315), new Vector2(20, 20), 5, Player.GetHalfLength()));
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250,250), PathBuilder.Create(425, 225, 1)));
        Player.AddTrigger(Sign);
        Player.AddHazard(Curtain);
        

        GetCamera().SetCenter(new Vector2(250, 250));
        // BlocksJump is set on the level's Features; none of the other levels shown sets it.
        Features.BlocksJump = true;
        Controller.SetEnabled(false);
    }

    public override void Update(GameTime gameTime, InputState inputState)
    {
        base.Update(gameTime, inputState);
    }

}
