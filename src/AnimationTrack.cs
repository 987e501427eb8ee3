using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A sequence of key frames cut from one texture, played once (then held on its last frame) or
/// looped.
/// </summary>
public class AnimationTrack
{
    private Texture2D texture;
    internal List<KeyFrame> frames = new List<KeyFrame>();
    internal bool loop;
    private int index;
    private TimeSpan elapsed;
    private bool done;

    public AnimationTrack(Texture2D texture)
    {
        this.texture = texture;
    }

    public void AddFrame(KeyFrame frame)
    {
        this.frames.Add(frame);
    }

    /// <summary>
    /// Sets whether the frames loop.
    /// </summary>
    public void SetLoop(bool loop)
    {
        this.loop = loop;
    }

    public virtual void Reset()
    {
        this.index = 0;
        this.elapsed = TimeSpan.Zero;
        this.done = false;
    }

    public bool IsDone()
    {
        return this.done;
    }

    /// <summary>
    /// A key frame is one that carries a FrameFlag.
    /// </summary>
    public bool IsAtKeyFrame()
    {
        return this.frames.Count > 0 && this.frames[this.index].HasMode;
    }

    /// <summary>
    /// Moves on at most one frame per call, keeping the time left over.
    /// </summary>
    public void Update(GameTime gameTime)
    {
        if (this.done || this.frames.Count == 0)
        {
            return;
        }
        this.elapsed += gameTime.ElapsedGameTime;
        if (!this.frames[this.index].Elapse(this.elapsed))
        {
            return;
        }
        this.elapsed -= this.frames[this.index].Duration;
        if (this.index + 1 < this.frames.Count)
        {
            this.index++;
        }
        else if (this.loop)
        {
            this.index = 0;
        }
        else
        {
            this.done = true;
        }
    }

    public void Draw(SpriteBatch spriteBatch, Rectangle destination, float rotation, bool flip, Color color)
    {
        if (this.frames.Count > 0)
        {
            spriteBatch.Draw(this.texture, destination, this.frames[this.index].GetArea(), color, rotation, Vector2.Zero, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
        }
    }
}
