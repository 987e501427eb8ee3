/*
 * Builds a tutorial layout in the constructor. It places the spawn, curtain, sign, a six-trigger
 * row around x = 250 and symmetric platforms, plus a bonus at the bottom and an effect area bound
 * to the player that carries two dialogues. The player is created first because the effect and
 * every platform take it or its half length. Update only defers to the base level.
 */
using Microsoft.Xna.Framework;

/// <summary>
/// A stage with a bonus, a row of triggers, moving platforms and a spinning enemy.
/// </summary>
public sealed class TutorialStage : Level
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TutorialStage"/> class.
    /// </summary>
    /// <param name="levelIndex">The index of this level.</param>
    /// <param name="levelName">The name of this level.</param>
    /// <param name="instruction">The instructions type.</param>
    /// <param name="miniIndex">The mini-game index for this level.</param>
    /// <param name="eventKind">The event kind handed to the base level.</param>
    public TutorialStage(int levelIndex, string levelName, int instruction, int miniIndex, EventKind eventKind)
        : base(levelIndex, levelName, instruction, miniIndex, eventKind)
    {
        Player = new Actor(World, this, new Vector2(51f, 200f));
        
        // The curtain sits 105 units below the spawn (305 − 200) at the same x, and the sign
        // mirrors it on the right at x 440.
        Curtain = new StateMachine(new Point(51, 305), this);
        Sign = new ViewportTracker(new Point(440, 305), this);

        // The sign carries two dialogues of 150 each, added in this order.
        Sign.AddChild(new Dialogue(150, Localizer.LookupString(159073101)));
        Sign.AddChild(new Dialogue(150, Localizer.LookupString(159073014)));

        // Any instruction value other than 0, including 1, gets the objective line.
        if (instruction == 0)
        {
            // Display Instructions
            Dialogues.Add(new Dialogue(200, Localizer.LookupString(159072984), true));
        }
        else
        {
            // Display Objective message
            Dialogues.Add(DialogueBuilder.PickLine(Save, levelIndex));
        }

        // The 50 by 50 bonus sits on x 250, the same axis as the trigger row and the centre
        // platform.
        Pickups.Add(new Bonus(World, new Vector2(250f, 475f), new Vector2(50f, 50f), 10));

        // The area spans x 100–200 and y 325–345, and both of its dialogues are added to the
        // effect, not to Dialogues.
        Particle effect = new Particle(new Rectangle(100, 325, 100, 20), Player);
        effect.AddAction(new Dialogue(50, Localizer.LookupString(159072818)));
        effect.AddAction(new Dialogue(50, Localizer.LookupString(159072811)));

        Player.AddEffect(effect);

        // Six frame-sized slots with their bottom edge 10 units above y 362 and left edges at 250
        // − FrameWidth/2 ± k·FrameWidth for k = 1 to 3. This leaves the slot centred on 250 empty;
        // every trigger here gets false.
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 + SpriteAnimations.FrameWidth, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), false, this));
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 - SpriteAnimations.FrameWidth, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), false, this));
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 + SpriteAnimations.FrameWidth * 2, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), false, this));
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 - SpriteAnimations.FrameWidth * 2, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), false, this));
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 + SpriteAnimations.FrameWidth * 3, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), false, this));
        Triggers.Add(new Trigger(new Rectangle(250 - SpriteAnimations.FrameWidth / 2 - SpriteAnimations.FrameWidth * 3, 362 - SpriteAnimations.FrameHeight - 10, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), false, this));

        Hazards.Add(new MovingPlatform(World, new Vector2(50f, 315f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(450f, 315f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        // The centre platform at y 362 has value 16, the largest in this stage, and the trigger
        // row above is positioned from the same 362.
        Hazards.Add(new MovingPlatform(World, new Vector2(250f, 362f), new Vector2(20f, 20f), 16, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(250f, 235f), new Vector2(20f, 20f), 5, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(155f, 275f), new Vector2(20f, 20f), 4, Player.GetHalfLength()));
        Hazards.Add(new MovingPlatform(World, new Vector2(345f, 275f), new Vector2(20f, 20f), 4, Player.GetHalfLength()));

        // The path bounds 225 and 275 are centred on x 250, directly above the centre platform.
        Entities.Add(new SpinnerEnemy(World, this, new Vector2(250f, 205f), PathBuilder.Create(225, 275, 1)));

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
