using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A body of tileCount tiles of tileSize laid side by side and centred on its position (display
/// units), drawn tile by tile from the sprite sheet. Base of the platforms, floors and the cannon.
/// </summary>
public class Hazard : PhysicsBox
{
    /// <summary>
    /// The sheet has no cell set aside for tiles, so each tile shows the last cell of the door row.
    /// </summary>
    private static readonly Rectangle TileSource = new Rectangle(10 * SpriteAnimations.FrameWidth, 4 * SpriteAnimations.FrameHeight, SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight);
    private Vector2 tileSize;
    private int tileCount;

    public Hazard(Context world, Vector2 position, Vector2 tileSize, int tileCount, BodyType type)
        : base(world, new Vector2(tileSize.X * tileCount, tileSize.Y), 1f, type)
    {
        this.tileSize = tileSize;
        this.tileCount = tileCount;
        this.SetPosition(position);
    }

    public virtual void Update(GameTime gameTime, InputState input)
    {
    }

    public void UpdatePosition(Vector2 displayPos)
    {
        this.SetPosition(displayPos);
    }

    public virtual void Draw(SpriteBatch spriteBatch)
    {
        Vector2 topLeft = this.GetPosition() - this.GetSize() / 2f;
        for (int i = 0; i < this.tileCount; i++)
        {
            spriteBatch.Draw(Textures.SpriteSheet, new Rectangle((int)(topLeft.X + i * this.tileSize.X), (int)topLeft.Y, (int)this.tileSize.X, (int)this.tileSize.Y), TileSource, Color.White);
        }
    }
}
