/// <summary>
/// Which narrow-phase routine a contact runs, from the shape types of its two fixtures.
/// </summary>
public enum ContactType
{
    NotSupported,
    Polygon,
    PolygonAndCircle,
    Circle,
    EdgeAndPolygon,
    EdgeAndCircle,
    ChainAndPolygon,
    ChainAndCircle
}
