using Microsoft.Xna.Framework;

/// <summary>
/// Makes bodies in a world. New bodies are static until their type is set.
/// </summary>
public static class BodyFactory
{
    /// <summary>
    /// A static body with no fixture, at the origin.
    /// </summary>
    public static Body CreateBody(Context world)
    {
        return new Body(world);
    }

    /// <summary>
    /// A static closed chain through the vertices (world coordinates): walls that keep other
    /// bodies inside the outline.
    /// </summary>
    public static Body CreateBody(Context world, Polygon vertices)
    {
        Body body = new Body(world);
        body.SetShape(new ChainShape(vertices, true));
        return body;
    }

    /// <summary>
    /// A static body at position with one polygon fixture of the vertices (body coordinates).
    /// </summary>
    public static Body CreatePolygon(Context world, Polygon vertices, float density, Vector2 position)
    {
        Body body = new Body(world);
        body.SetPosition(position);
        body.SetShape(new Polygon2(vertices, density));
        return body;
    }
}
