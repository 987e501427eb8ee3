/// <summary>
/// How a Force aims: away from its Position (Point), or along a direction (Line).
/// </summary>
public enum ForceKind
{
    Point,
    Line
}
