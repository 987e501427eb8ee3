/*
 * Builds a puzzle layout in the constructor. The player spawns at the left, six triggers sit in a
 * row around x = 250 just above the centre platform, and platforms and one spinner are placed
 * symmetrically about that axis. Instruction value 1 gets its own dialogue branch. Update only
 * defers to the base level.
 */
using Microsoft.Xna.Framework;

/// <summary>
/// A stage with a row of triggers, moving platforms and a spinning enemy.
/// </summary>
public sealed class PuzzleStage : Level
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PuzzleStage"/> class.
    /// </summary>
    /// <param name="levelIndex">The index of this level.</param>
    /// <param name="levelName">The name of this level.</param>
    /// <param name="instruction">The instructions type.</param>
    /// <param name="miniIndex">The mini-game index for this level.</param>
    /// <param name="eventKind">The event kind handed to the base level.</param>
    public PuzzleStage(int levelIndex, string levelName, int instruction, int miniIndex, EventKind eventKind)
        : base(levelIndex, levelName, instruction, miniIndex, eventKind)
    {
        Player = new Actor(World, this, new Vector2(51f, 200f));

        // The curtain is directly below the spawn at x 51, and the sign mirrors it on the right at
        // the same y of 305.
        Curtain = new StateMachine(new Point(51, 305), this);
        Sign = new ViewportTracker(new Point(440, 305), this);

        Sign.AddChild(new Dialogue(200, Localizer.LookupString(159073178)));

        if (instruction == 0)
        {
            // Display Instructions
            Dialogues.Add(new Dialogue(200, Localizer.LookupString(159073241), true));
        }
        else if (instruction == 1)
        {
            // Instruction 1 queues two short dialogues and records Save and the level index into
            // Debug. Values other than 0 and 1 get the objective line.
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159073059)));
            Dialogues.Add(new Dialogue(100, Localizer.LookupString(159073126), true));
            Debug.LastEvent = Save;
            Debug.LastLevel = levelIndex;
        }
        else
        {
            // Display Objective message
            Dialogues.Add(DialogueBuilder.PickLine(Save, levelIndex));
        }

        // Each trigger is one frame in size. Its top is 362 − FrameHeight − 10, so its bottom edge
        // is 10 units above the centre platform at y 362. Left edges are 250 − FrameWidth/2 ±
        // k·FrameWidth for k = 1 to 3, so the frame-wide slot centred on 250 stays empty and the
        // six slots abut.
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 + SpriteAnimations.FrameWidth, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), true, this));
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 - SpriteAnimations.FrameWidth, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), true, this));
        // Only the triggers offset by +2 and +3 frame widths get false; the rest get true.
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 + SpriteAnimations.FrameWidth * 2, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), false, this));
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 - SpriteAnimations.FrameWidth * 2, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), true, this));
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 + SpriteAnimations.FrameWidth * 3, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), false, this));
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 - SpriteAnimations.FrameWidth * 3, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), true, this));

        Hazards.Add(new MovingPlatform(World, new Vector2(50f, 315f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(450f, 315f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(250f, 362f), new Vector2(20f, 20f), 16, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(250f, 235f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        // These two sit 95 units either side of 250, inside the mirrored pair at x 50 and 450.
        Hazards.Add(new MovingPlatform(World, new Vector2(155f, 275f), new Vector2(20f, 20f), 4, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(345f, 275f), new Vector2(20f, 20f), 4, Player.GetHalfLength()));

        // This path gets a fourth argument, 7, and its bounds 225 and 275 are centred on x 250.
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250f, 205f), PathBuilder.Create(225, 275, 1, 7)));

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
