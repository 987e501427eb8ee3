/*
 * Builds the second level on top of Level. The player and curtain always start at the left, the
 * opening dialogue is chosen by variant, and the stage number decides where the sign goes and
 * which Cannon and MovingPlatform hazards are added. Stages 0 and 1 also give the player a 20
 * second reminder holding three dialogues. Level.Update and Level.Draw do the per-frame work.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public sealed class SecondLevel : Level
{
    public SecondLevel(int levelIndex, string nameOfLevel, int variant, int stageNumber, EventKind save)
        : base(levelIndex, nameOfLevel, variant, stageNumber, save)
    {
        this.Player = new Actor(this.World, this, new Vector2(50, 405));
        this.Curtain = new StateMachine(new Point(50, 450), this);
        // Variant 0 queues four dialogues, the last with the extra true flag; every other variant
        // gets one line from DialogueBuilder.
        if (variant == 0)
        {
            this.Dialogues.Add(new Dialogue(150, Localizer.GetString(159084498)));
            this.Dialogues.Add(new Dialogue(150, Localizer.GetString(159084330)));
            this.Dialogues.Add(new Dialogue(150, Localizer.GetString(159084365)));
            this.Dialogues.Add(new Dialogue(150, Localizer.GetString(159084215), true));
        }
        else
        {
            this.Dialogues.Add(DialogueBuilder.PickLine(this.Save, levelIndex));
        }

        if (stageNumber == 0)
        {
            // A Particle built from the player and a 20 second span, carrying three dialogues, is
            // added as a player effect.
            Particle reminder = new Particle(this.Player, TimeSpan.FromSeconds(20));
            reminder.AddAction(new Dialogue(150, Localizer.GetString(159084177)));
            reminder.AddAction(new Dialogue(150, Localizer.GetString(159084243)));
            reminder.AddAction(new Dialogue(150, Localizer.GetString(159084050)));
            this.Player.AddEffect(reminder);
            this.Sign = new ViewportTracker(new Point(450, 450), this);
            this.Hazards.Add(new Cannon(this.World, new Vector2(450, 440), new Vector2(20, 20), 5, 10, this));
        }
        else if (stageNumber == 1)
        {
            Particle reminder = new Particle(this.Player, TimeSpan.FromSeconds(20));
            reminder.AddAction(new Dialogue(150, Localizer.GetString(159084177)));
            reminder.AddAction(new Dialogue(150, Localizer.GetString(159084243)));
            reminder.AddAction(new Dialogue(150, Localizer.GetString(159084050)));
            this.Player.AddEffect(reminder);
            this.Sign = new ViewportTracker(new Point(450, 450), this);
            // Stage 1 matches stage 0 except that the cannon sits 60 pixels higher, at Y 380.
            this.Hazards.Add(new Cannon(this.World, new Vector2(450, 380), new Vector2(20, 20), 5, 10, this));
        }
        else
        {
            // Other stages build a small pyramid: platforms at (175, 420) and (325, 420), one
            // between them at (250, 380), and the cannon just above it at (250, 360).
            this.Sign = new ViewportTracker(new Point(250, 370), this);
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(325, 420), new Vector2(20, 20), 5, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(175, 420), new Vector2(20, 20), 5, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(250, 380), new Vector2(20, 20), 5, this.Player.GetHalfLength()));
            this.Hazards.Add(new Cannon(this.World, new Vector2(250, 360), new Vector2(20, 20), 5, 10, this));
        }

        // Every stage gets the bonus at (250, 475).
        this.Pickups.Add(new Bonus(this.World, new Vector2(250, 475), new Vector2(50, 50), 10));
        // The sign's dialogue is added after the branch because every stage creates a Sign.
        this.Sign.AddChild(new Dialogue(150, Localizer.GetString(159084140)));
        // The sign, curtain, camera and controller are wired in the same order for every stage.
        this.Player.AddTrigger(this.Sign);
        this.Player.AddHazard(this.Curtain);
        this.GetCamera().SetCenter(new Vector2(250, 250));
        this.Controller.SetEnabled(false);
    }

    public override void Update(GameTime gameTime, InputState input)
    {
        base.Update(gameTime, input);
    }
}
