using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// The animations of one sprite: tracks registered under keys, one of which plays at a time.
/// </summary>
public sealed class AnimationSet
{
    private Dictionary<AnimationKey, AnimationTrack> groups = new Dictionary<AnimationKey, AnimationTrack>();
    private AnimationTrack track;

    public AnimationKey Current { get; private set; }

    /// <summary>
    /// The first group added plays until another is played.
    /// </summary>
    public void AddFrameGroup(AnimationKey key, AnimationTrack group)
    {
        this.groups[key] = group;
        if (this.track == null)
        {
            this.Play(key);
        }
    }

    /// <summary>
    /// Registers the group the set starts with.
    /// </summary>
    public void AddFrameGroup(AnimationKey key)
    {
        this.Play(key);
    }

    /// <summary>
    /// Starts the group from its first frame, unless it is already playing and not done. A key
    /// with no group is ignored.
    /// </summary>
    public void Play(AnimationKey key)
    {
        AnimationTrack next;
        if (!this.groups.TryGetValue(key, out next) || (next == this.track && !next.IsDone()))
        {
            return;
        }
        this.Current = key;
        this.track = next;
        this.track.Reset();
    }

    public void Play(int index)
    {
        this.Play((AnimationKey)index);
    }

    public bool IsDone()
    {
        return this.track != null && this.track.IsDone();
    }

    public bool IsAtKeyFrame()
    {
        return this.track != null && this.track.IsAtKeyFrame();
    }

    public void Update(GameTime gameTime)
    {
        if (this.track != null)
        {
            this.track.Update(gameTime);
        }
    }

    public void Draw(SpriteBatch spriteBatch, Rectangle destination, float rotation, bool flip, Color color)
    {
        if (this.track != null)
        {
            this.track.Draw(spriteBatch, destination, rotation, flip, color);
        }
    }
}
