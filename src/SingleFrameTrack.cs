using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A track that shows one frame.
/// </summary>
public sealed class SingleFrameTrack : AnimationTrack
{
    public SingleFrameTrack(Texture2D texture)
        : base(texture)
    {
    }

    public void SetFrame(KeyFrame frame)
    {
        this.frames.Clear();
        this.frames.Add(frame);
    }
}
