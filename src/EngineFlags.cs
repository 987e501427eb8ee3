using Microsoft.Xna.Framework;

/// <summary>
/// Tolerances and limits of the physics engine, in simulation units (metres, seconds, radians).
/// </summary>
public static class EngineFlags
{
    public const int MaxManifoldPoints = 2;
    public static int MaxPolygonVertices = 8;
    public static float Epsilon = 1.192092896e-07f;
    /// <summary>
    /// Overlap allowed between touching shapes, so contacts stay steady.
    /// </summary>
    public static float LinearSlop = 0.005f;
    public static float AngularSlop = 2f / 180f * MathHelper.Pi;
    /// <summary>
    /// Skin around polygons, edges and chains.
    /// </summary>
    public static float PolygonRadius = 2f * LinearSlop;
    public static float Baumgarte = 0.2f;
    public static float MaxLinearCorrection = 0.2f;
    public static float MaxAngularCorrection = 8f / 180f * MathHelper.Pi;
    /// <summary>
    /// Largest move of a body in one step.
    /// </summary>
    public static float MaxTranslation = 2f;
    public static float MaxRotation = 0.5f * MathHelper.Pi;
    public static int VelocityIterations = 8;
    public static int PositionIterations = 3;
    public static bool EnableWarmstarting = true;
}
