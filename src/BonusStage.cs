/*
 * Builds the whole stage in the constructor. It places the player, queues the opening dialogue,
 * and lays out one bonus, ten platforms and three spinners symmetrically about x = 250. It then
 * registers the sign and curtain with the player. The player must exist first, since the effect
 * and every platform take it or its half length.
 */
using Microsoft.Xna.Framework;

/// <summary>
/// A stage with a bonus, a column of moving platforms and three spinning enemies.
/// </summary>
public sealed class BonusStage : Level
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BonusStage"/> class.
    /// </summary>
    /// <param name="levelIndex">The index of this level.</param>
    /// <param name="levelName">The name of this level.</param>
    /// <param name="instruction">The instructions type.</param>
    /// <param name="miniIndex">The mini-game index for this level.</param>
    /// <param name="eventKind">The event kind handed to the base level.</param>
    public BonusStage(int levelIndex, string levelName, int instruction, int miniIndex, EventKind eventKind) 
        : base(levelIndex, levelName, instruction, miniIndex, eventKind)
    {
        Player = new Actor(World, this, new Vector2(74f, 405f));
       
        // The curtain shares the player's x of 74 and sits 45 units below the spawn (450 − 405).
        Curtain = new StateMachine(new Point(74, 450), this);
        Sign = new ViewportTracker(new Point(250, 105), this);

        Sign.AddChild(new Dialogue(200, Localizer.LookupString(159072775)));

        // Any instruction value other than 0 falls through to the objective line picked from Save
        // and the level index.
        if (instruction == 0)
        {
            // Display Instructions
            Dialogues.Add(new Dialogue(200, Localizer.LookupString(159072672), true));
        }
        else
        {
            // Display Objective message
            Dialogues.Add(DialogueBuilder.PickLine(Save, levelIndex));
        }

        // The 100 by 30 area spans x 400–500 and y 125–155, and its dialogue is attached to the
        // effect rather than to Dialogues.
        Particle effect = new Particle(new Rectangle(400, 125, 100, 30), Player);
        effect.AddAction(new Dialogue(150, Localizer.LookupString(159072760)));

        Player.AddEffect(effect);

        Pickups.Add(new Bonus(World, new Vector2(250f, 475f), new Vector2(50f, 50f), 10));
        // Platforms are 50 units apart vertically. Centre ones at x 250 (y 415, 315, 215, 115,
        // value 12) alternate with pairs at x 50 and 450 (y 365, 265, 165, value 5).
        Hazards.Add(new MovingPlatform(World, new Vector2(250f, 415f), new Vector2(20f, 20f), 12, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(50f, 365f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(450f, 365f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(250f, 315f), new Vector2(20f, 20f), 12, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(50f, 265f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(450f, 265f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(250f, 215f), new Vector2(20f, 20f), 12, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(50f, 165f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(450f, 165f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(250f, 115f), new Vector2(20f, 20f), 12, Player.GetHalfLength()));
        
        // The second and third spinners get the path bounds in reverse order (340, 160), unlike
        // the first (160, 340); 250 is the midpoint either way.
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250f, 250f), PathBuilder.Create(160, 340, 1)));
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250f, 150f), PathBuilder.Create(340, 160, 1)));
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250f, 350f), PathBuilder.Create(340, 160, 1)));

        // The loop casts every entry of Entities to SpinnerEnemy, so any other kind of entity in
        // the list would throw InvalidCastException.
        foreach (SpinnerEnemy enemy in Entities)
        {
            enemy.ScaleMotorVolume(0.3f);
        }

        Player.AddTrigger(Sign);
        Player.AddHazard(Curtain);
        
        GetCamera().SetCenter(new Vector2(250f, 250f));
        Controller.SetEnabled(false);
    }

    public override void Update(GameTime gameTime, InputState input)
    {
        base.Update(gameTime, input);
    }
}
