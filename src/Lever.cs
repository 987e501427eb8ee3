using Microsoft.Xna.Framework;

/// <summary>
/// Floor lever that switches its StateMachine once, when the player reaches the zone on the side
/// matching the player's IsFinished() state.
/// </summary>
public abstract class Lever {
    protected Rectangle leftZone;
    protected Rectangle rightZone;
    protected Rectangle bounds;
    protected bool isActivated;
    protected Rectangle centerZone;
    private System.Collections.Generic.List<Dialogue> toCall;
    protected Level level;
    private StateMachine stateMachine;

    public abstract void Update(GameTime time, InputState input);

    public Lever(Point where, Level level) {
        toCall = new System.Collections.Generic.List<Dialogue>();
        bounds = new Rectangle(where.X - SpriteAnimations.FrameWidth / 2, where.Y - SpriteAnimations.FrameHeight, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight);
        stateMachine = level.GetCurtain();
        this.level = level;
        // Zones are 12×12 squares at the lever's right edge (x+35) and just past its left edge
        // (x-2), both 16 below the top.
        rightZone = new Rectangle(bounds.X + 35, bounds.Y + 16, 12, 12);
        leftZone = new Rectangle(bounds.X - 2, bounds.Y + 16, 12, 12);
        centerZone = new Rectangle(bounds.X + 16, bounds.Y + 26, 13, 13);
        isActivated = false;
    }

    public void AddChild(Dialogue func) {
        toCall.Add(func);
    }

    public StateMachine GetStateMachine() {
        return stateMachine;
    }
    public void SetStateMachine(StateMachine curr) {
        stateMachine = curr;
    }

    /// <summary>
    /// Activation is one-way: isActivated is never cleared here, so ProcessInput ignores every
    /// later touch.
    /// </summary>
    public void Activate() {
        isActivated = true;
        stateMachine.Open();
        level.LoadContent();
        Audio2.Play(FrameFlag.GAME_BUTTON, false);
        level.GetPlayer().DisableEffects();
        // Dialogues added with AddChild go to the player in the order they were added, after
        // RefreshView(), and only when there is at least one.
        if(toCall.Count > 0)
        {
            level.GetPlayer().RefreshView();
            for(int i=0;i < toCall.Count;i++)
                level.GetPlayer().QueueDialogue(toCall[i]);

        }

    }

    public virtual void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spritebatch) {

        Rectangle sourceRectangle = Rectangle.Empty;
        if (isActivated)
        {
            sourceRectangle = new Rectangle(6 * SpriteAnimations.FrameWidth, 3 * SpriteAnimations.FrameHeight, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight);
        } else {
            sourceRectangle = new Rectangle(5 * SpriteAnimations.FrameWidth, 3 * SpriteAnimations.FrameHeight, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight);
        }
        spritebatch.Draw(Textures.SpriteSheet, bounds, sourceRectangle, Color.White);
        if (Debug.Enabled) {
            spritebatch.Draw(Textures.Pixel, rightZone, Color.Green);
            spritebatch.Draw(Textures.Pixel, leftZone, Color.Red);
        }
    }
    public virtual void ProcessInput() {
        // return if a action was executed
        if (isActivated)
            return;
        // The player's position goes through Coords.ToDisplay before the zone tests, so the zones and
        // the player are compared in the same units.
        Point playerPoint = new Point((int)Coords.ToDisplay(level.GetPlayer().GetTopBody().GetPosition().X), (int)Coords.ToDisplay(level.GetPlayer().GetTopBody().GetPosition().Y));
        // The right zone triggers only when IsFinished() is true and the left zone only when it is false,
        // so which side works depends on that state.
        if (rightZone.Contains(playerPoint) && level.GetPlayer().IsFinished()) {
            Activate();
            return;
        }
        if (leftZone.Contains(playerPoint) && !level.GetPlayer().IsFinished()) {
            Activate();
        }
    }
}
