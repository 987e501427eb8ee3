/*
 * Trigger appends count pieces at one point, each with a random direction and a speed between half
 * of and all of speed; repeated triggers share one list. Draw both advances and renders: it ages
 * and moves each piece by the frame's elapsed seconds, drops expired ones, then draws the rest, so
 * pieces move only while Draw is called.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A burst of small squares flying out from a point and fading over their lifetime (the smoke and
/// sparks of a death). Draw moves them and draws them in its own batch.
/// </summary>
public sealed class ParticleEffect
{
    private struct Piece
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Age;
    }

    private List<Piece> pieces = new List<Piece>();
    private Color color;
    private int count;
    private float speed;
    private float lifetime;

    public ParticleEffect(Color color, int count, float speed, float lifetime)
    {
        this.color = color;
        this.count = count;
        this.speed = speed;
        this.lifetime = lifetime;
    }

    public void Trigger(Vector2 position)
    {
        for (int i = 0; i < count; i++)
        {
            double angle = Debug.Random.NextDouble() * MathHelper.TwoPi;
            // The factor runs from 0.5 to 1, so speed 100 gives 50 to 100 pixels per second.
            float pieceSpeed = speed * (0.5f + 0.5f * (float)Debug.Random.NextDouble());
            Piece piece = new Piece();
            piece.Position = position;
            piece.Velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * pieceSpeed;
            pieces.Add(piece);
        }
    }

    public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {
        float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
        // Walks backwards so RemoveAt never shifts an entry not yet visited; Piece is a struct, so
        // the changed copy must be written back into the list.
        for (int i = pieces.Count - 1; i >= 0; i--)
        {
            Piece piece = pieces[i];
            piece.Age += seconds;
            piece.Position += piece.Velocity * seconds;
            if (piece.Age >= lifetime)
            {
                pieces.RemoveAt(i);
            }
            else
            {
                pieces[i] = piece;
            }
        }
        // Nothing left means no Begin/End pair is issued.
        if (pieces.Count == 0)
        {
            return;
        }
        spriteBatch.Begin();
        foreach (Piece piece in pieces)
        {
            // A 3x3 square centred on the truncated position.
            Rectangle area = new Rectangle((int)piece.Position.X - 1, (int)piece.Position.Y - 1, 3, 3);
            // Fades linearly: with lifetime 2, a piece aged 0.5 is drawn at 0.75 of color.
            spriteBatch.Draw(Textures.Pixel, area, color * (1f - piece.Age / lifetime));
        }
        spriteBatch.End();
    }
}
