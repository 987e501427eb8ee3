using Microsoft.Xna.Framework;

/// <summary>
/// A force that blows bodies away from its position or along a direction.
/// </summary>
public sealed class WindField : Force
{
    private Vector2 m_Direction;
    private float m_Jitter;
    private bool m_UseDirection;

    /// <summary>
    /// Initializes a new instance of the <see cref="WindField"/> class.
    /// </summary>
    public WindField() 
    {
    }

    public Vector2 Direction { get { return m_Direction; } set { m_Direction = value; } }

    public float Jitter { get { return m_Jitter; } set { m_Jitter = value; } }

    public bool UseDirection { get { return m_UseDirection; } set { m_UseDirection = value; } }

    /// <summary>
    /// Pushes every body that the force reaches.
    /// </summary>
    /// <param name="delta">Amount of time (in seconds) that has passed since last update.</param>
    /// <param name="strength">The strength of the push.</param>
    public override void ApplyForce(float delta, float strength)
    {
        foreach (var body in World.GetBodies())
        {
            // Bodies with zero decay are out of reach and get no push.
            float decay = GetDecay(body);
            if (decay != 0f)
            {
                Vector2 forceVector;
                if (Kind == ForceKind.Point)
                {
                    // Point kind pushes each body away from the field's position.
                    forceVector = body.Position - Position;
                }
                else
                {
                    Direction.Normalize();
                    forceVector = Direction;
                    // A zero Direction falls back to (0, 1).
                    if (forceVector.Length() == 0f)
                        forceVector = new Vector2(0f, 1f);
                }

                // With Variation set, the push is also scaled by a random factor times Variation
                // clamped to 0..1, so any Variation above 1 acts as 1.
                if (Variation != 0f)
                {
                    float variation = (float)Randomizer.NextDouble() * MathHelper.Clamp(Variation, 0f, 1f);
                    forceVector.Normalize();
                    body.ApplyForce(forceVector * strength * decay * variation);
                }
                else
                {
                    // Normalizing leaves strength and decay as the only things that set the
                    // magnitude.
                    forceVector.Normalize();
                    body.ApplyForce(forceVector * strength * decay);
                }
            }
        }
    }
}
