/*
 * Draws an arm part and a body part from the sprite sheet at their physics bodies' positions and
 * rotations. SetPose moves only the body part.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

internal class SpriteActor
{
    protected Rectangle bodySource;
    protected Rectangle armSource;
    protected Body bodyPart;
    protected Body armPart;

    public SpriteActor(Context context, Rectangle bodySource, Rectangle armSource, Vector2 position)
    {
        this.bodySource = bodySource;
        this.armSource = armSource;
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        // The arm is drawn first, so the body covers it. Each part rotates about the centre of its
        // source rectangle, rounded down by integer division.
        spriteBatch.Draw(Textures.SpriteSheet, Coords.ToDisplay(armPart.GetPosition()), armSource, Color.White, armPart.GetRotation(), new Vector2(armSource.Width / 2, armSource.Height / 2), 1f, SpriteEffects.None, 0f);
        spriteBatch.Draw(Textures.SpriteSheet, Coords.ToDisplay(bodyPart.GetPosition()), bodySource, Color.White, bodyPart.GetRotation(), new Vector2(bodySource.Width / 2, bodySource.Height / 2), 1f, SpriteEffects.None, 0f);
    }

    public void SetPose(Vector2 position, float rotation)
    {
        bodyPart.SetPosition(position);
        bodyPart.SetRotation(rotation);
    }
}
