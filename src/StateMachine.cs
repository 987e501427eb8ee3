using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// The level's door (Level.Curtain), drawn with the trap animations. It opens when the level
/// opens, so the player appears, and closes behind it; the lever opens it again (Open), and the
/// player walking into the open door sends the level to Leaving; Closing shuts it.
/// </summary>
public class StateMachine
{
    /// <summary>
    /// Drawn bounds: one sheet cell standing on the bottom centre.
    /// </summary>
    protected Rectangle bounds;
    /// <summary>
    /// Entry zone: the middle 20 pixels of the door, which the player's upper body must reach.
    /// </summary>
    protected Rectangle entryZone;
    protected Level level;
    /// <summary>
    /// Set once the lever has opened the door.
    /// </summary>
    protected bool isOpen;
    private AnimationSet animations;

    public StateMachine(Point bottomCentre, Level level)
    {
        this.bounds = new Rectangle(bottomCentre.X - SpriteAnimations.FrameWidth / 2, bottomCentre.Y - SpriteAnimations.FrameHeight, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight);
        this.entryZone = new Rectangle(bottomCentre.X - 10, this.bounds.Y, 20, this.bounds.Height);
        this.level = level;
        this.animations = SpriteAnimations.BuildTrapAnimations();
        this.animations.Play(AnimationKey.Idle);
    }

    public virtual void Update(GameTime gameTime, InputState input)
    {
        this.animations.Update(gameTime);
    }

    public virtual void Draw(SpriteBatch spriteBatch)
    {
        this.animations.Draw(spriteBatch, this.bounds, 0f, false, Color.White);
    }

    /// <summary>
    /// True once the opening (Turn) or closing (Appear) animation has played to its end.
    /// </summary>
    public bool IsDone()
    {
        return this.animations.IsDone();
    }

    public void OnModeChanged(LevelMode mode)
    {
        if (mode == LevelMode.Opening)
        {
            this.animations.Play(AnimationKey.Turn);
        }
        else if (mode == LevelMode.Playing || mode == LevelMode.Closing)
        {
            this.animations.Play(AnimationKey.Appear);
        }
    }

    /// <summary>
    /// Opens the door for the player to leave (the lever calls it).
    /// </summary>
    public void Open()
    {
        this.isOpen = true;
        this.animations.Play(AnimationKey.Turn);
    }

    public virtual bool HandleCollisionWith(Actor actor)
    {
        Vector2 position = Coords.ToDisplay(actor.GetTopBody().GetPosition());
        if (!this.isOpen || !this.entryZone.Contains((int)position.X, (int)position.Y))
        {
            return false;
        }
        this.level.ChangeState(LevelMode.Leaving);
        return true;
    }
}
