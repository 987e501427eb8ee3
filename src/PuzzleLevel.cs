/*
 * Builds a vertical puzzle level. The player starts at the bottom left, and four sets of
 * MovingPlatform hazards climb toward the Sign near the top, with two SpinnerEnemy entities
 * between them. Nine dialogue lines are queued whatever the round. A MessageBox is built up front;
 * every entry into LevelMode.Step restarts it with a twenty-second hold and marks it successful,
 * and Update and Draw advance and render it each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

public sealed class PuzzleLevel : Level
{
    MessageBox holdBack;
    Dictionary<InputMode, Keys> victoryWaiters = new Dictionary<InputMode, Keys>();
    public PuzzleLevel(int levelIndex, string nameOfLevel, int round, int diff, EventKind save)
        : base(levelIndex, nameOfLevel, round, diff, save)
    {
        //create player at spawnpoint
        Player = new Actor(World, this, new Vector2(75,405));        
        Curtain = new StateMachine(new Point(75,450), this);
        Sign = new ViewportTracker(new Point(250,105), this);
        // Built unconditionally, so ChangeState, Update and Draw use it with no null checks,
        // unlike the final level.
        holdBack = new MessageBox(new Rectangle(125, 200, 250, 100), Localizer.LookupString(159078039), Localizer.LookupString(159078132) + Environment.NewLine + Localizer.LookupString(159078127));

        
        Sign.AddChild(new Dialogue(200, Localizer.LookupString(159078084)));
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077923)));
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159078013)));
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077961)));
        // The same string id appears twice, in the fourth and sixth places of the queue.
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159084365)));
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077800)));
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159084365)));
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077861)));
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077844)));
        Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077669)));

        Pickups.Add(new Bonus(World, new Vector2(250, 475), new Vector2(50, 50), 10));
        //Set 1
        Hazards.Add(new MovingPlatform(World, new Vector2(250, 415), new Vector2(20, 20), 10, Player.GetHalfLength()));
        // Each set is a centre platform at x 250 with 10, plus a mirrored pair at x 50 and 450
        // with 5 that sits 50 units higher; the sets repeat 100 units apart (415, 315, 215, 115).
        Hazards.Add(new MovingPlatform(World, new Vector2(50, 365), new Vector2(20, 20), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(450, 365), new Vector2(20, 20), 5, Player.GetHalfLength()));
        //Set 2
        Hazards.Add(new MovingPlatform(World, new Vector2(250, 315), new Vector2(20, 20), 10, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(50, 265), new Vector2(20, 20), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(450, 265), new Vector2(20, 20), 5, Player.GetHalfLength()));
        //Set 3
        Hazards.Add(new MovingPlatform(World, new Vector2(250, 215), new Vector2(20, 20), 10, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(50, 165), new Vector2(20, 20), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(450, 165), new Vector2(20, 20), 5, Player.GetHalfLength()));
        //Set 4
        Hazards.Add(new MovingPlatform(World, new Vector2(250, 115), new Vector2(20, 20), 10, Player.GetHalfLength()));
        
        // The two spinners take the same Create bounds in opposite order.
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250, 250), PathBuilder.Create(175, 325, 1)));
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250, 150), PathBuilder.Create(325, 175, 1)));

        Player.AddTrigger(Sign);
        Player.AddHazard(Curtain);
        
        GetCamera().SetCenter(new Vector2(250, 250));
        Controller.SetEnabled(false);
    }
    public override void ChangeState(LevelMode mode)
    {
        base.ChangeState(mode);
        // No Variant test here, so every entry into Step restarts the hold, even repeated ones.
        if (mode == LevelMode.Step)
        {
            holdBack.ShowHold(TimeSpan.FromSeconds(20));
            holdBack.HoldSuccess();            
        }
    }

    /// <summary>
    /// The body is empty and does not call base.UnloadContent, so base unloading is skipped for
    /// this level.
    /// </summary>
    public override void UnloadContent()
    {
 	    
    }

    public override void Update(GameTime gameTime, InputState inputState)
    {
        base.Update(gameTime, inputState);
        // The hold check runs after base.Update on every frame, using the same GameTime.
        holdBack.CheckHoldSuccess(gameTime);
    }
    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {
        base.Draw(gameTime, spriteBatch);
        // A separate batch is opened after base.Draw so the hold signal is drawn over the level.
        spriteBatch.Begin();
        holdBack.DrawHoldSignal(spriteBatch);
        spriteBatch.End();
    }

}
