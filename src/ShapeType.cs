/// <summary>
/// Kind of a collision shape. The values index the contact table of CollisionInfo.
/// </summary>
public enum ShapeType
{
    Circle = 0,
    Edge = 1,
    Polygon = 2,
    Chain = 3
}
