/*
 * Rebuilds physics content from a binary stream in a fixed order: a gravity vector, then a count
 * and the bodies with their fixtures, then a count and the joints. Both Read methods open the
 * shared reader over the stream and call ReadContent. ReadContent keeps the bodies in a list so
 * joints can name them by index, and keeps the joints in a list so a gear can name the two joints
 * it couples. Any change to the read order here has to be matched wherever the stream is written.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

/// <summary>
/// Loads what LevelWriter saved: into a new world, or added to a given one (whose gravity it sets).
/// A gear is read after the two joints it couples. The stream is left open.
/// </summary>
public sealed class LevelReader
{
    /// <summary>
    /// Set by each Read call and used by every helper, so the helpers only work inside a Read.
    /// </summary>
    private BinaryReader reader;

    public Context Read(Stream stream)
    {
        // The true argument keeps the stream open after the reader is disposed, so the caller can
        // still use or close it.
        using (reader = new BinaryReader(stream, Encoding.UTF8, true))
        {
            Context world = new Context(ReadVector());
            ReadContent(world);
            return world;
        }
    }

    public void Read(Context world, Stream stream)
    {
        using (reader = new BinaryReader(stream, Encoding.UTF8, true))
        {
            // Bodies already in the given world stay. The indices in the stream count only the
            // bodies read by this call.
            world.Gravity = ReadVector();
            ReadContent(world);
        }
    }

    private void ReadContent(Context world)
    {
        // The body indices used by joints are positions in this list, in stream order.
        List<Body> bodies = new List<Body>();
        int bodyCount = reader.ReadInt32();
        for (int i = 0; i < bodyCount; i++)
        {
            bodies.Add(ReadBody(world));
        }
        List<Joint> joints = new List<Joint>();
        int jointCount = reader.ReadInt32();
        for (int i = 0; i < jointCount; i++)
        {
            // Each joint is added to the list before the next one is read. A gear can therefore
            // refer to any joint read earlier, but not to a later one.
            Joint joint = ReadJoint(bodies, joints);
            joints.Add(joint);
            world.AddJoint(joint);
        }
    }

    private Body ReadBody(Context world)
    {
        BodyType type = (BodyType)reader.ReadInt32();
        Vector2 position = ReadVector();
        float angle = reader.ReadSingle();
        Vector2 linearVelocity = ReadVector();
        float angularVelocity = reader.ReadSingle();
        // The body is created first and given fixtures. Its type, pose and velocities are applied
        // only after all fixtures are attached.
        Body body = BodyFactory.CreateBody(world);
        int fixtureCount = reader.ReadInt32();
        for (int i = 0; i < fixtureCount; i++)
        {
            // Each fixture stores its shape type, density, radius, friction, categories, mask and
            // sensor flag, followed by data that depends on the shape.
            ShapeType shapeType = (ShapeType)reader.ReadInt32();
            float density = reader.ReadSingle();
            float radius = reader.ReadSingle();
            float friction = reader.ReadSingle();
            SortKey categories = (SortKey)reader.ReadInt32();
            SortKey mask = (SortKey)reader.ReadInt32();
            bool sensor = reader.ReadBoolean();
            Shape shape;
            switch (shapeType)
            {
                case ShapeType.Circle:
                    CircleShape circle = new CircleShape(radius, density);
                    circle.Position = ReadVector();
                    shape = circle;
                    break;
                case ShapeType.Edge:
                    // C# evaluates arguments left to right, so the first vector read becomes the
                    // first vertex.
                    shape = new EdgeShape(ReadVector(), ReadVector());
                    break;
                case ShapeType.Polygon:
                    shape = new Polygon2(ReadPolygon(), density);
                    break;
                // Any shape type other than circle, edge or polygon is read as a chain: a loop
                // flag, then its vertices.
                default:
                    bool loop = reader.ReadBoolean();
                    shape = new ChainShape(ReadPolygon(), loop);
                    break;
            }
            // Density and radius are assigned again after construction, so the stored values
            // override whatever the shape's constructor set.
            shape.Density = density;
            shape.Radius = radius;
            Collider fixture = body.SetShape(shape);
            fixture.Friction = friction;
            fixture.CollisionCategories = categories;
            fixture.CollidesWith = mask;
            fixture.Sensor = sensor;
        }
        body.SetBodyType(type);
        body.SetPosition(position);
        body.SetRotation(angle);
        body.LinearVelocity = linearVelocity;
        body.AngularVelocity = angularVelocity;
        return body;
    }

    private Joint ReadJoint(List<Body> bodies, List<Joint> joints)
    {
        JointType type = (JointType)reader.ReadInt32();
        // An index outside the body list throws. A negative body B index stands for a one-body
        // joint, whose body B is null.
        Body bodyA = bodies[reader.ReadInt32()];
        int indexB = reader.ReadInt32();
        Body bodyB = indexB < 0 ? null : bodies[indexB];
        bool collideConnected = reader.ReadBoolean();
        Joint joint;
        switch (type)
        {
            case JointType.Revolute:
                {
                    // Left-to-right argument evaluation reads the anchor on body A before the
                    // anchor on body B.
                    RevoluteJoint revolute = new RevoluteJoint(bodyA, bodyB, ReadVector(), ReadVector());
                    revolute.SetReferenceAngle(reader.ReadSingle());
                    revolute.SetMotorEnabled(reader.ReadBoolean());
                    revolute.SetMotorSpeed(reader.ReadSingle());
                    revolute.SetMaxMotorTorque(reader.ReadSingle());
                    revolute.SetLimitEnabled(reader.ReadBoolean());
                    revolute.SetLimits(reader.ReadSingle(), reader.ReadSingle());
                    joint = revolute;
                    break;
                }
            case JointType.Prismatic:
                joint = new PrismaticJoint(bodyA, bodyB, ReadVector(), ReadVector(), ReadVector());
                break;
            case JointType.FixedAngle:
                {
                    FixedAngleJoint upright = new FixedAngleJoint(bodyA);
                    upright.TargetAngle = reader.ReadSingle();
                    joint = upright;
                    break;
                }
            case JointType.FixedRevolute:
                {
                    FixedRevoluteJoint pin = new FixedRevoluteJoint(bodyA, ReadVector(), ReadVector());
                    pin.SetReferenceAngle(reader.ReadSingle());
                    pin.SetMotorEnabled(reader.ReadBoolean());
                    pin.SetMotorTarget(reader.ReadSingle());
                    pin.SetMaxMotorTorque(reader.ReadSingle());
                    pin.SetLimitEnabled(reader.ReadBoolean());
                    pin.SetLowerLimit(reader.ReadSingle());
                    pin.SetUpperLimit(reader.ReadSingle());
                    joint = pin;
                    break;
                }
            case JointType.FixedPrismatic:
                {
                    // Both vectors are read into locals before the constructor's last argument,
                    // keeping stream order: anchor, local anchor, then the third vector.
                    Vector2 anchor = ReadVector();
                    Vector2 localAnchor = ReadVector();
                    LimitedPrismaticJoint slider = new LimitedPrismaticJoint(bodyA, anchor, ReadVector());
                    slider.SetLocalAnchorB(localAnchor);
                    slider.SetMotorEnabled(reader.ReadBoolean());
                    slider.SetMotorSpeed(reader.ReadSingle());
                    slider.SetMaxMotorForce(reader.ReadSingle());
                    slider.SetLimitEnabled(reader.ReadBoolean());
                    slider.SetLowerLimit(reader.ReadSingle());
                    slider.SetUpperLimit(reader.ReadSingle());
                    joint = slider;
                    break;
                }
            // Every other type, gear included, is read as a gear: the indices of two joints read
            // earlier, then the ratio.
            default:
                {
                    Joint first = joints[reader.ReadInt32()];
                    Joint second = joints[reader.ReadInt32()];
                    joint = new GearJoint(first, second, reader.ReadSingle());
                    break;
                }
        }
        // Applied after construction for every kind. This also flags body A's contacts for
        // filtering.
        joint.SetCollideConnected(collideConnected);
        return joint;
    }

    private Polygon ReadPolygon()
    {
        int count = reader.ReadInt32();
        // The count sizes the polygon up front; a count of zero gives an empty polygon.
        Polygon vertices = new Polygon(count);
        for (int i = 0; i < count; i++)
        {
            vertices.Add(ReadVector());
        }
        return vertices;
    }

    private Vector2 ReadVector()
    {
        // X is read before Y because arguments are evaluated left to right.
        return new Vector2(reader.ReadSingle(), reader.ReadSingle());
    }
}
