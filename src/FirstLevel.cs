/*
 * Builds the first level's scene on top of Level. The constructor picks one of three fixed layouts
 * by stage number, placing the player, curtain and sign. It then collects the opening dialogue,
 * chosen by variant, and fills the shared Pickups and Hazards lists with one bonus and a set of
 * MovingPlatform hazards. The base constructor has already created the world, the lists and the
 * controller. Level.Update and Level.Draw do all per-frame work with the fields set here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public sealed class FirstLevel : Level
{
    /// <summary>
    /// Stages 0 and 1 get their own layouts, and every other stage number, negatives included,
    /// takes the last branch. Likewise variants 0 and 1 get fixed lines, and every other variant
    /// asks DialogueBuilder for one.
    /// </summary>
    public FirstLevel(int levelIndex, string nameOfLevel, int variant, int stageNumber, EventKind save)
        : base(levelIndex, nameOfLevel, variant, stageNumber, save)
    {
        if (stageNumber == 0)
        {
            // The player is created first in each branch because the hint particle and every
            // MovingPlatform below take it or its half length.
            this.Player = new Actor(this.World, this, new Vector2(74, 405));
            // The curtain sits 45 pixels below the player's start, at the same X.
            this.Curtain = new StateMachine(new Point(74, 450), this);
            this.Sign = new ViewportTracker(new Point(270, 105), this);
            this.Sign.AddChild(new Dialogue(100, Localizer.GetString(159083951)));
            // Dialogues collected here are not shown yet; Level.ChangeState hands them to the
            // player when the level enters Playing.
            if (variant == 0)
            {
                this.Dialogues.Add(new Dialogue(100, Localizer.GetString(159084018), true));
                // Variant 0 also adds a 40 by 40 hint area at (380, 250), tied to the player as an
                // effect and carrying its own dialogue.
                Particle hint = new Particle(new Rectangle(380, 250, 40, 40), this.Player);
                hint.AddAction(new Dialogue(50, Localizer.GetString(159083990)));
                this.Player.AddEffect(hint);
            }
            else if (variant == 1)
            {
                this.Dialogues.Add(new Dialogue(100, Localizer.GetString(159083979), true));
            }
            else
            {
                // Variants other than 0 and 1 get one line picked from the save data and the level
                // index.
                this.Dialogues.Add(DialogueBuilder.PickLine(this.Save, levelIndex));
            }
            // The same 50 by 50 bonus at (250, 475) appears in all three stages.
            this.Pickups.Add(new Bonus(this.World, new Vector2(250, 475), new Vector2(50, 50), 10));
            // Six platforms stack in a column at X 400, 50 pixels apart, from Y 415 up to 165. The
            // seventh, at (340, 115), passes 10 where the column passes 4.
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(400, 415), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(400, 365), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(400, 315), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(400, 265), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(400, 215), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(400, 165), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(340, 115), new Vector2(20, 20), 10, this.Player.GetHalfLength()));
        }
        else if (stageNumber == 1)
        {
            // Stage 1 mirrors stage 0: the player starts at the right (X 450), the column moves to
            // X 80 and the sign to (460, 105).
            this.Player = new Actor(this.World, this, new Vector2(450, 405));
            this.Curtain = new StateMachine(new Point(450, 450), this);
            this.Sign = new ViewportTracker(new Point(460, 105), this);
            this.Sign.AddChild(new Dialogue(100, Localizer.GetString(159083951)));
            if (variant == 0)
            {
                this.Dialogues.Add(new Dialogue(100, Localizer.GetString(159084018), true));
                Particle hint = new Particle(new Rectangle(380, 250, 40, 40), this.Player);
                hint.AddAction(new Dialogue(50, Localizer.GetString(159083990)));
                this.Player.AddEffect(hint);
            }
            else if (variant == 1)
            {
                this.Dialogues.Add(new Dialogue(100, Localizer.GetString(159083979), true));
            }
            else
            {
                this.Dialogues.Add(DialogueBuilder.PickLine(this.Save, levelIndex));
            }
            this.Pickups.Add(new Bonus(this.World, new Vector2(250, 475), new Vector2(50, 50), 10));

            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(80, 415), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(80, 365), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(80, 315), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(80, 265), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(80, 215), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(80, 165), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            // Two top pieces follow this column, at X 140 and X 400, passing 12 and 8 where the
            // column passes 4.
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(140, 115), new Vector2(20, 20), 12, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(400, 115), new Vector2(20, 20), 8, this.Player.GetHalfLength()));
        }
        else
        {
            this.Player = new Actor(this.World, this, new Vector2(74, 405));
            this.Curtain = new StateMachine(new Point(74, 450), this);
            this.Sign = new ViewportTracker(new Point(140, 105), this);
            this.Sign.AddChild(new Dialogue(100, Localizer.GetString(159083951)));
            if (variant == 0)
            {
                this.Dialogues.Add(new Dialogue(100, Localizer.GetString(159084018), true));
                Particle hint = new Particle(new Rectangle(380, 250, 40, 40), this.Player);
                hint.AddAction(new Dialogue(50, Localizer.GetString(159083990)));
                this.Player.AddEffect(hint);
            }
            else if (variant == 1)
            {
                this.Dialogues.Add(new Dialogue(100, Localizer.GetString(159083979), true));
                // Only this stage with variant 1 records the save data and level index on Debug.
                Debug.LastEvent = this.Save;
                Debug.LastLevel = levelIndex;
            }
            else
            {
                this.Dialogues.Add(DialogueBuilder.PickLine(this.Save, levelIndex));
            }
            this.Pickups.Add(new Bonus(this.World, new Vector2(250, 475), new Vector2(50, 50), 10));

            // Any other stage lays the platforms out as a staircase. Each step moves 50 left and
            // 50 up, from (390, 415) to (140, 165), followed by a top piece at (140, 115) passing
            // 10.
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(390, 415), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(340, 365), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(290, 315), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(240, 265), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(190, 215), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(140, 165), new Vector2(20, 20), 4, this.Player.GetHalfLength()));
            this.Hazards.Add(new MovingPlatform(this.World, new Vector2(140, 115), new Vector2(20, 20), 10, this.Player.GetHalfLength()));
        }

        // This runs for every stage, so each branch must have set Player, Sign and Curtain before
        // this point.
        this.Player.AddTrigger(this.Sign);
        this.Player.AddHazard(this.Curtain);
        // (250, 250) is the center of the base's starting 500 by 500 screen bounds.
        this.GetCamera().SetCenter(new Vector2(250, 250));
        // The controller starts disabled; Level.Update only calls Controller.Update in the Leaving
        // mode.
        this.Controller.SetEnabled(false);
    }

    /// <summary>
    /// Adds nothing of its own; stepping, mode changes and removals all happen in Level.Update.
    /// </summary>
    public override void Update(GameTime gameTime, InputState input)
    {
        base.Update(gameTime, input);
    }
}
