using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A track with several alternative tracks: each time it is played it takes on the frames of one
/// of them, picked at random.
/// </summary>
public sealed class AnimationController : AnimationTrack
{
    private List<AnimationTrack> tracks = new List<AnimationTrack>();

    public AnimationController(Texture2D texture)
        : base(texture)
    {
    }

    public void AddTrack(AnimationTrack track)
    {
        this.tracks.Add(track);
    }

    public override void Reset()
    {
        if (this.tracks.Count > 0)
        {
            AnimationTrack pick = this.tracks[Debug.Random.Next(this.tracks.Count)];
            this.frames = pick.frames;
            this.loop = pick.loop;
        }
        base.Reset();
    }
}
