using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// The level's door (Level.Curtain), drawn with the trap animations. It opens when the level
/// opens, so the player appears, and closes behind it; the lever opens it again (avi), and the
/// player walking into the open door sends the level to Leaving; Closing shuts it.
/// </summary>
public class StateMachine
{
    /// <summary>
    /// Drawn bounds: one sheet cell standing on the bottom centre.
    /// </summary>
    protected Rectangle avc;
    /// <summary>
    /// Entry zone: the middle 20 pixels of the door, which the player's upper body must reach.
    /// </summary>
    protected Rectangle avd;
    protected Level avg;
    /// <summary>
    /// Set once the lever has opened the door.
    /// </summary>
    protected bool avh;
    private AnimationSet animations;

    public StateMachine(Point bottomCentre, Level level)
    {
        this.avc = new Rectangle(bottomCentre.X - SpriteAnimations.FrameWidth / 2, bottomCentre.Y - SpriteAnimations.FrameHeight, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight);
        this.avd = new Rectangle(bottomCentre.X - 10, this.avc.Y, 20, this.avc.Height);
        this.avg = level;
        this.animations = SpriteAnimations.BuildTrapAnimations();
        this.animations.Play(AnimationKey.Idle);
    }

    public virtual void Update(GameTime gameTime, InputState input)
    {
        this.animations.Update(gameTime);
    }

    public virtual void Draw(SpriteBatch spriteBatch)
    {
        this.animations.Draw(spriteBatch, this.avc, 0f, false, Color.White);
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
    public void avi()
    {
        this.avh = true;
        this.animations.Play(AnimationKey.Turn);
    }

    public virtual bool HandleCollisionWith(Actor actor)
    {
        Vector2 position = Coords.ToDisplay(actor.GetTopBody().GetPosition());
        if (!this.avh || !this.avd.Contains((int)position.X, (int)position.Y))
        {
            return false;
        }
        this.avg.ChangeState(LevelMode.Leaving);
        return true;
    }
}
