using Microsoft.Xna.Framework;

/// <summary>
/// A body with one box or circle fixture, sized and placed in display pixels. Mass is density
/// times area in simulation units.
/// </summary>
public class PhysicsBox
{
    private readonly Body body;
    private readonly Vector2 size;

    /// <summary>
    /// A box of the given size in pixels.
    /// </summary>
    public PhysicsBox(Context world, Vector2 size, float density, BodyType type)
    {
        this.size = size;
        body = BodyFactory.CreateBody(world);
        Polygon2 box = new Polygon2(density);
        box.SetAsBox(Coords.ToSimulation(size.X / 2f), Coords.ToSimulation(size.Y / 2f));
        body.SetShape(box);
        body.SetBodyType(type);
    }

    /// <summary>
    /// A circle of the given diameter in pixels.
    /// </summary>
    public PhysicsBox(Context world, float diameter, float density, BodyType type)
    {
        size = new Vector2(diameter, diameter);
        body = BodyFactory.CreateBody(world);
        body.SetShape(new CircleShape(Coords.ToSimulation(diameter / 2f), density));
        body.SetBodyType(type);
    }

    public Body GetBody()
    {
        return body;
    }

    /// <summary>
    /// The body origin (the centre of the box or circle) in pixels.
    /// </summary>
    public Vector2 GetPosition()
    {
        return Coords.ToDisplay(body.GetPosition());
    }

    public void SetPosition(Vector2 position)
    {
        body.SetPosition(Coords.ToSimulation(position));
    }

    public Vector2 GetSize()
    {
        return size;
    }
}
