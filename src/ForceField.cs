using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

/// <summary>
/// Pulls bodies towards other registered bodies and towards fixed points.
/// </summary>
public sealed class ForceField : PhysicsEntity
{
    private float m_MinDistance;
    private float m_MaxDistance;
    private float m_Strength;
    private ForceMode m_ForceMode;

    public List<Body> Bodies = new List<Body>();
    public List<Vector2> Points = new List<Vector2>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ForceField"/> class.
    /// </summary>
    /// <param name="strength">The strength of the pull.</param>
    public ForceField(float strength)
        : base(EntityKind.Field)
    {
        // MinDistance stays 0 and MaxDistance is unbounded, so every pair that is not coincident
        // is pulled.
        Strength = strength;
        MaxDistance = float.MaxValue;
    }

    public ForceField(float strength, float maxDistance, float minDistance) : base(EntityKind.Field)
    {
        MaxDistance = maxDistance;
        MinDistance = minDistance;
        Strength = strength;
    }

    public float MinDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }

    public float MaxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }

    public float Strength { get { return m_Strength; } set { m_Strength = value; } }

    public ForceMode ForceMode { get { return m_ForceMode; } set { m_ForceMode = value; } }

    /// <summary>
    /// Applies the pull to every affected body.
    /// </summary>
    /// <param name="delta">Amount of time (in seconds) that has passed since last update.</param>
    public override void Update(float delta)
    {
        Vector2 vec = Vector2.Zero;
        // Each body the field can affect is pulled towards every registered body and every fixed
        // point.
        foreach (var x in World.GetBodies())
        {
            if (CanAffect(x))
            {
                foreach (var y in Bodies)
                {
                    if (x == y)
                        continue;

                    // Two static bodies are never pulled towards each other.
                    if (x.IsStatic && y.IsStatic)
                       continue;

                    if (!y.Enabled)
                        continue;

                    // vec2 points from x to y, so a positive Strength pulls x towards y; y then
                    // gets the negated force, equal and opposite.
                    var vec2 = y.WorldCenter - x.WorldCenter;
                    var dist2 = vec2.LengthSquared();

                    // Coincident centres are skipped so the divisions below never divide by zero.
                    if (dist2 < EngineFlags.Epsilon)
                        continue;

                    var dist = vec2.Length();
                    // Both bounds are exclusive: a body at exactly MinDistance or MaxDistance is
                    // not pulled.
                    if (dist >= MaxDistance || dist <= MinDistance)
                        continue;

                    switch (ForceMode)
                    {
                        case ForceMode.InverseSquare:
                            // vec2 already has length dist, so dividing by dist² and by dist gives
                            // magnitude Strength·m1·m2/dist². Strength 1, masses 1, dist 2:
                            // 1/4/2·2 = 0.25.
                            vec = Strength / dist2 / (float)Math.Sqrt(dist2) * x.Mass * y.Mass * vec2;
                            break;
                        case ForceMode.Linear:
                            // Dividing only by dist² makes the magnitude fall as 1/dist; the same
                            // case gives 0.5.
                            vec = Strength / dist2 * x.Mass * y.Mass * vec2;
                            break;
                    }
                    
                    x.ApplyForce(ref vec);
                    Vector2.Negate(ref vec, out vec);
                    y.ApplyForce(ref vec);
                }

                foreach (var point in Points)
                {
                    // Points measure from x.Position rather than WorldCenter and use only x's
                    // mass; nothing pushes back on a point.
                    var vec2 = point - x.Position;
                    var dist2 = vec2.LengthSquared();

                    if (dist2 < EngineFlags.Epsilon)
                        continue;

                    var dist = vec2.Length();

                    if (dist >= MaxDistance || dist <= MinDistance)
                        continue;
                    switch (ForceMode)
                    {
                        case ForceMode.InverseSquare:
                            vec = Strength / dist2 / (float)Math.Sqrt(dist2) * x.Mass * vec2;
                            break;
                        case ForceMode.Linear:
                            vec = Strength / dist2 * x.Mass * vec2;
                            break;
                    }

                    x.ApplyForce(ref vec);
                }
            }
        }
    }

    /// <summary>
    /// Adds a <see cref="Body"/> that attracts other bodies.
    /// </summary>
    /// <param name="body">The attracting <see cref="Body"/>.</param>
    public void AddBody(Body body)
    {
        // There is no duplicate check, so a body added twice pulls twice.
        Bodies.Add(body);
    }

    /// <summary>
    /// Adds a fixed point that attracts bodies.
    /// </summary>
    /// <param name="point">A <see cref="Vector2"/> that represents a point in two-dimensional space.</param>
    public void AddPoint(Vector2 point)
    {
        Points.Add(point);
    }
}
