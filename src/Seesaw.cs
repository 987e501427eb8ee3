/*
 * Builds a seesaw from two dynamic box bodies, a base sized from bodySource and an arm sized from
 * armSource. The arm is placed beside the base, and the two are joined by a revolute joint
 * registered with the context.
 */
using Microsoft.Xna.Framework;

internal sealed class Seesaw : SpriteActor
{
    public Seesaw(Context context, Vector2 entrypoint) : 
        base(context, new Rectangle(49, 10, 19, 9), new Rectangle(50, 20, 27, 10), entrypoint)
    {
        Polygon2 polygonA = new Polygon2(0.2f);
        polygonA.SetAsBox(Coords.ToSimulation(bodySource.Width / 2), Coords.ToSimulation(bodySource.Height / 3));
        bodyPart = BodyFactory.CreateBody(context);
        bodyPart.SetBodyType(BodyType.Dynamic);
        bodyPart.SetPosition(Coords.ToSimulation(entrypoint));
        bodyPart.SetShape(polygonA);

        Polygon2 polygonB = new Polygon2(0.2f);
        polygonB.SetAsBox(Coords.ToSimulation(armSource.Width / 4), Coords.ToSimulation(armSource.Height / 5));
        armPart = BodyFactory.CreateBody(context);
        armPart.SetBodyType(BodyType.Dynamic);
        armPart.SetPosition(bodyPart.GetPosition() + new Vector2(Coords.ToSimulation(bodySource.Width / 2 + armSource.Width / 2), 0));
        armPart.SetShape(polygonB);

        // Rectangle sizes are ints, so the divisions truncate toward zero before ToSimulation; an
        // arm width of 27 gives a local anchor of -13 + 3 = -10.
        RevoluteJoint joint = new RevoluteJoint(bodyPart, armPart, new Vector2(Coords.ToSimulation(bodySource.Width / 2), Coords.ToSimulation(0.5f)), new Vector2(Coords.ToSimulation(-armSource.Width / 2 + 3), 0));
        context.AddJoint(joint);

    }
}
