/*
 * Builds the introductory level, with the player spawning near the top. Round 0 queues one
 * scripted line and other rounds one line from DialogueBuilder, and a Particle with a ten-second
 * span carries two hint lines. StageNumber decides the side for the two zone hints and the
 * MovingPlatform/DropPlatformActor pair: stage 0 uses the right side and any other stage the
 * mirrored left side. A Bonus and two more platforms are common to both stages.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;


public sealed class IntroLevel : Level
{
    public IntroLevel(int levelIndex, string nameOfLevel, int round, int diff, EventKind save)
        : base(levelIndex, nameOfLevel, round, diff, save)
    {
        Player = new Actor(World, this, new Vector2(250, 80));
        Curtain = new StateMachine(new Point(250,170), this);
        Sign = new ViewportTracker(new Point(250,320), this);

        Sign.AddChild(new Dialogue(200, Localizer.LookupString(159077162)));
        if (round == 0)
        {
            Dialogues.Add(new Dialogue(200, Localizer.LookupString(159077240), true));
        }
        else
        {
            Dialogues.Add(DialogueBuilder.PickLine(Save, levelIndex));
        }

        Particle timedHint = new Particle(Player, TimeSpan.FromSeconds(10));
        timedHint.AddAction(new Dialogue(150, Localizer.LookupString(159077213)));
        timedHint.AddAction(new Dialogue(150, Localizer.LookupString(159077036)));
        Player.AddEffect(timedHint);
        
        // The layouts mirror about x = 250: zone x 400 becomes 0, platform x 200 becomes 300, and
        // drop platform x 450 becomes 50.
        if (StageNumber == 0)
        {
            // Zone particles take a Rectangle instead of a TimeSpan; this one spans x 400 to 500
            // and y 170 to 190.
            Particle zoneHint = new Particle(new Rectangle(400, 170, 100, 20), Player);
            zoneHint.AddAction(new Dialogue(150, Localizer.LookupString(159077118)));
            Player.AddEffect(zoneHint);
            zoneHint = new Particle(new Rectangle(400, 220, 100, 20), Player);
            zoneHint.AddAction(new Dialogue(150, Localizer.LookupString(159077059)));
            zoneHint.AddAction(new Dialogue(150, Localizer.LookupString(159076883)));
            Player.AddEffect(zoneHint);

            Hazards.Add(new MovingPlatform(World, new Vector2(200, 180), new Vector2(20, 20), 20, Player.GetHalfLength()));
            Hazards.Add(new DropPlatformActor(World, new Vector2(450, 180), new Vector2(20, 20), 5));
        }
        else
        {
            Particle zoneHint = new Particle(new Rectangle(0, 170, 100, 20), Player);
            zoneHint.AddAction(new Dialogue(150, Localizer.LookupString(159077118)));
            Player.AddEffect(zoneHint);
            zoneHint = new Particle(new Rectangle(0, 220, 100, 20), Player);
            // The second zone's first line differs between stages, while its second line and the
            // first zone's line are the same in both.
            zoneHint.AddAction(new Dialogue(150, Localizer.LookupString(159076988)));
            zoneHint.AddAction(new Dialogue(150, Localizer.LookupString(159076883)));
            Player.AddEffect(zoneHint);

            Hazards.Add(new MovingPlatform(World, new Vector2(300, 180), new Vector2(20, 20), 20, Player.GetHalfLength()));
            Hazards.Add(new DropPlatformActor(World, new Vector2(50, 180), new Vector2(20, 20), 5));
        }

        // Here the Bonus goes into Hazards rather than Pickups, with 25 as its last argument.
        Hazards.Add(new Bonus(World, new Vector2(250, 330), new Vector2(20, 20), 25));
        Hazards.Add(new MovingPlatform(World, new Vector2(350, 280), new Vector2(20, 20), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(150, 280), new Vector2(20, 20), 5, Player.GetHalfLength()));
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
