/*
 * Builds the final level with many MovingPlatform hazards, three SpinnerEnemy entities and
 * dialogue chosen by round. In round 0 it also builds a MessageBox. The constructor shuffles
 * KeyUtil's secondary keys and sets its static useAlternate flag, and ResetEntities clears that
 * flag after the base reset. Entering LevelMode.Step with Variant 0 restarts the box's hold and
 * marks it successful, and Update and Draw tick and draw the box whenever it exists.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

public sealed class FinalLevel : Level
{
    /// <summary>
    /// Assigned only in round 0 and otherwise left null, which is why Update and Draw check it
    /// before use.
    /// </summary>
    MessageBox holdBack;
    public FinalLevel(int levelIndex, string nameOfLevel, int round, int diff, EventKind save)
        : base(levelIndex, nameOfLevel, round, diff, save)
    {
        //create player at spawnpoint
        Player = new Actor(World, this, new Vector2(140, 405));
        Curtain = new StateMachine(new Point(140,450), this);
        Sign = new ViewportTracker(new Point(250,140), this);

        Sign.AddChild(new Dialogue(200, Localizer.LookupString(159077755)));

        if (round == 0)
        {
            holdBack = new MessageBox(new Rectangle(125, 200, 250, 100), Localizer.LookupString(159078039), Localizer.LookupString(159078132) + Environment.NewLine + Localizer.LookupString(159077722));
            // Started with four seconds at construction; ChangeState later restarts it with six.
            holdBack.ShowHold(TimeSpan.FromSeconds(4));
            Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077556)));
            Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077529), true));
        }
        else if (round == 1)
        {
            Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077621)));
            Dialogues.Add(new Dialogue(150, Localizer.LookupString(159077581), true));
            // Round 1 copies the save and level index into static Debug fields, which keep them
            // after this level is gone.
            Debug.LastEvent = Save;
            Debug.LastLevel = levelIndex;
        }
        else
        {
            Dialogues.Add(DialogueBuilder.PickLine(Save, levelIndex));
        }

        Pickups.Add(new Bonus(World, new Vector2(250, 475), new Vector2(50, 50), 10));
        
        
        Hazards.Add(new MovingPlatform(World, new Vector2(250, 415), new Vector2(20, 20), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(250, 365), new Vector2(20, 20), 15, Player.GetHalfLength()));
        // These pairs mirror each other about x = 250: 60 and 440, 125 and 375, and further down
        // 10 and 490, and 30 and 470.
        Hazards.Add(new MovingPlatform(World, new Vector2(60, 385), new Vector2(20, 20), 1, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(60 + 380, 385), new Vector2(20, 20), 1, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(60, 310), new Vector2(20, 20), 6, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(60 + 380, 310), new Vector2(20, 20), 6, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(125, 255), new Vector2(20, 20), 10, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(375, 255), new Vector2(20, 20), 10, Player.GetHalfLength()));

        Hazards.Add(new MovingPlatform(World, new Vector2(250, 200), new Vector2(20, 20), 4, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(10, 170), new Vector2(20, 20), 1, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(10 + 480, 170), new Vector2(20, 20), 1, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(30, 190), new Vector2(20, 20), 1, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(30 + 440, 190), new Vector2(20, 20), 1, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(250, 150), new Vector2(20, 20), 12, Player.GetHalfLength()));
        
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(150, 200), PathBuilder.Create(65, 185, 2)));
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(350, 200), PathBuilder.Create(435, 315, 2)));    
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250, 300), PathBuilder.Create(150, 350, 1)));
        Player.AddTrigger(Sign);
        Player.AddHazard(Curtain);


        GetCamera().SetCenter(new Vector2(250, 250));
        Controller.SetEnabled(false);

        // KeyUtil is reached through its type name, so this state is static and lasts beyond this
        // level until ResetEntities sets useAlternate back to false.
        KeyUtil.ShuffleSecondaryKeys();
        KeyUtil.useAlternate = true;
    }
    public override void ChangeState(LevelMode mode)
    {
        base.ChangeState(mode);
        // Base handling runs first. The extra step runs only when entering Step with Variant 0,
        // and it needs holdBack to have been created.
        if (mode == LevelMode.Step && Variant == 0)
        {
            holdBack.ShowHold(TimeSpan.FromSeconds(6));
            holdBack.HoldSuccess();
        }
    }

    public override void UnloadContent()
    {
        base.UnloadContent();
    }
    public override void Update(GameTime gameTime, InputState inputState)
    {
        base.Update(gameTime, inputState);
        // CheckHoldSuccess is given each frame's GameTime, so the box only advances while Update
        // runs.
        if (holdBack != null)
            holdBack.CheckHoldSuccess(gameTime);
    }

    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {
        base.Draw(gameTime, spriteBatch);
        if (holdBack != null)
        {
            // The box is drawn after base.Draw in its own Begin/End batch, so it appears over the
            // level.
            spriteBatch.Begin();
            holdBack.DrawHoldSignal(spriteBatch);
            spriteBatch.End();
        }
    }
    public override void ResetEntities()
    {
        base.ResetEntities();
        // Only the flag is undone here; the shuffled key assignment is left as it is.
        KeyUtil.useAlternate = false;
    }

}
