/*
 * Builds one fixed level entirely in its constructor: the player actor, the curtain and sign
 * objects, the opening dialogue, two dialogue zones, a bonus pickup, a column of six carried
 * platforms and two further hazards. The platforms are kept in a private list as well as in
 * Hazards, so LoadContent can switch on their tracking after construction. Update only defers to
 * the base class.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

public sealed class GameLevel : Level
{
    /// <summary>
    /// Holds the same objects that are added to Hazards, so LoadContent can reach them without
    /// filtering Hazards.
    /// </summary>
    private List<CarriedPlatform> platforms;
    public GameLevel(int number, string title, int attempts, int mode, EventKind kind) : base(number, title, attempts, mode, kind)
    {
        this.Player = new Actor(this.World, this, new Vector2(250f, 50f));
        this.Curtain = new StateMachine(new Point(250, 105), this);
        this.Sign = new ViewportTracker(new Point(250, 450), this);
        this.Player.SetDropSpeed(6);
        this.Sign.AddChild(new Dialogue(100, Localizer.LookupString(159077387)));
        // A first attempt always shows one fixed line, while later attempts get a line that
        // DialogueBuilder picks from the save data and the level number.
        if (attempts == 0)
        {
            this.Dialogues.Add(new Dialogue(100, Localizer.LookupString(159077467), true));
        }
        else
        {
            this.Dialogues.Add(DialogueBuilder.PickLine(this.Save, number));
        }
        // Each zone is an 80 by 20 rectangle tied to the player and carries one dialogue action.
        // The variable is reused for the second zone once the first has been registered.
        Particle particle = new Particle(new Rectangle(60, 295, 80, 20), this.Player);
        particle.AddAction(new Dialogue(150, Localizer.LookupString(159077448)));
        this.Player.AddEffect(particle);
        particle = new Particle(new Rectangle(360, 165, 80, 20), this.Player);
        particle.AddAction(new Dialogue(150, Localizer.LookupString(159079354)));
        this.Player.AddEffect(particle);
        this.Pickups.Add(new Bonus(this.World, new Vector2(250f, 475f), new Vector2(50f, 50f), 10));
        this.platforms = new List<CarriedPlatform>();
        // Six 20 by 20 platforms sit at x 400, from y 415 up to 165 in steps of 50, and each is
        // given the player's half length.
        this.platforms.Add(new CarriedPlatform(this.World, new Vector2(400f, 415f), new Vector2(20f, 20f), 4, this.Player.GetHalfLength()));
        this.platforms.Add(new CarriedPlatform(this.World, new Vector2(400f, 365f), new Vector2(20f, 20f), 4, this.Player.GetHalfLength()));
        this.platforms.Add(new CarriedPlatform(this.World, new Vector2(400f, 315f), new Vector2(20f, 20f), 4, this.Player.GetHalfLength()));
        this.platforms.Add(new CarriedPlatform(this.World, new Vector2(400f, 265f), new Vector2(20f, 20f), 4, this.Player.GetHalfLength()));
        this.platforms.Add(new CarriedPlatform(this.World, new Vector2(400f, 215f), new Vector2(20f, 20f), 4, this.Player.GetHalfLength()));
        this.platforms.Add(new CarriedPlatform(this.World, new Vector2(400f, 165f), new Vector2(20f, 20f), 4, this.Player.GetHalfLength()));
        foreach (CarriedPlatform current in this.platforms)
        {
            this.Hazards.Add(current);
        }
        this.Hazards.Add(new DropPlatformActor(this.World, new Vector2(81f, 115f), new Vector2(20f, 20f), 4));
        this.Hazards.Add(new Bonus(this.World, new Vector2(280f, 115f), new Vector2(20f, 20f), 16));
        this.Player.AddTrigger(this.Sign);
        this.Player.AddHazard(this.Curtain);
        this.GetCamera().SetCenter(new Vector2(250f, 250f));
        this.Controller.SetEnabled(false);
    }
    public override void LoadContent()
    {
        // Tracking is turned on here rather than in the constructor, so it starts only when
        // content loading runs.
        foreach (CarriedPlatform current in this.platforms)
        {
            current.IsTracking = true;
        }
    }
    public override void Update(GameTime gameTime, InputState input)
    {
        base.Update(gameTime, input);
    }
    public override void ResetEntities()
    {
    }
}
