/*
 * Serialises a physics world as a flat binary sequence whose write order is the whole format: the
 * gravity, a body count and each body, then a joint count and each joint. Write opens one
 * BinaryWriter on the caller's stream and stores it in a field. WriteBody, WriteJoint,
 * WritePolygon and WriteVector all write through that field, so they only work while Write runs.
 * Joints refer to bodies, and gear joints to other joints, by their position in the lists fetched
 * at the start of the same call. Enums are stored as their integer values.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

/// <summary>
/// Saves a world to a stream in a plain binary form that LevelReader reads back: the gravity, then
/// every body (type, position, angle, velocities and its fixtures with their shapes), then every
/// joint with the indices of its bodies. The stream is left open.
/// </summary>
public sealed class LevelWriter
{
    /// <summary>
    /// Set only for the span of Write's using block; outside it the helpers have no open writer.
    /// </summary>
    private BinaryWriter writer;

    public void Write(Context world, Stream stream)
    {
        // Passing true keeps the caller's stream usable after disposal flushes the writer. No
        // strings or chars are written, so the UTF-8 choice does not change the bytes.
        using (writer = new BinaryWriter(stream, Encoding.UTF8, true))
        {
            WriteVector(world.Gravity);
            // This same list is handed to WriteJoint, so the body indices in joint records match
            // the order in which bodies are written here.
            List<Body> bodies = world.GetBodies();
            // Each count comes before its records so a reader knows how many records to read.
            writer.Write(bodies.Count);
            foreach (Body body in bodies)
            {
                WriteBody(body);
            }
            List<Joint> joints = world.GetJoints();
            writer.Write(joints.Count);
            foreach (Joint joint in joints)
            {
                WriteJoint(joint, bodies, joints);
            }
        }
    }

    private void WriteBody(Body body)
    {
        // Each body has a fixed header: type, position, rotation, linear velocity, angular
        // velocity, then the fixture count. Enum values are written as numbers, so reordering the
        // BodyType members changes what existing data means.
        writer.Write((int)body.GetBodyType());
        WriteVector(body.GetPosition());
        writer.Write(body.GetRotation());
        WriteVector(body.LinearVelocity);
        writer.Write(body.AngularVelocity);
        writer.Write(body.FixtureList.Count);
        foreach (Collider fixture in body.FixtureList)
        {
            Shape shape = fixture.GetShape();
            // Every fixture starts with the same common fields, and the switch below appends the
            // shape-specific data. A shape type outside these four cases writes only the common
            // fields.
            writer.Write((int)shape.ShapeType);
            writer.Write(shape.Density);
            writer.Write(shape.Radius);
            writer.Write(fixture.Friction);
            writer.Write((int)fixture.CollisionCategories);
            writer.Write((int)fixture.CollidesWith);
            writer.Write(fixture.Sensor);
            switch (shape.ShapeType)
            {
                case ShapeType.Circle:
                    // For example, a circle fixture ends with its centre as two floats, X then Y.
                    WriteVector(((CircleShape)shape).Position);
                    break;
                case ShapeType.Edge:
                    WriteVector(((EdgeShape)shape).Vertex1);
                    WriteVector(((EdgeShape)shape).Vertex2);
                    break;
                case ShapeType.Polygon:
                    WritePolygon(((Polygon2)shape).Vertices);
                    break;
                case ShapeType.Chain:
                    // The loop flag comes before the vertex list, so it must be read first.
                    writer.Write(((ChainShape)shape).Loop);
                    WritePolygon(((ChainShape)shape).Vertices);
                    break;
            }
        }
    }

    private void WriteJoint(Joint joint, List<Body> bodies, List<Joint> joints)
    {
        writer.Write((int)joint.GetJointType());
        // IndexOf yields -1 when the body is not in the list; for body B, a null body also writes
        // -1.
        writer.Write(bodies.IndexOf(joint.GetBodyA()));
        writer.Write(joint.GetBodyB() == null ? -1 : bodies.IndexOf(joint.GetBodyB()));
        writer.Write(joint.GetCollideConnected());
        // Each joint type appends its own fields after the common header; a type not listed here
        // writes only the header.
        switch (joint.GetJointType())
        {
            case JointType.Revolute:
                {
                    RevoluteJoint revolute = (RevoluteJoint)joint;
                    WriteVector(revolute.GetLocalAnchorA());
                    WriteVector(revolute.GetLocalAnchorB());
                    writer.Write(revolute.GetReferenceAngle());
                    writer.Write(revolute.IsMotorEnabled());
                    writer.Write(revolute.GetMotorSpeed());
                    writer.Write(revolute.GetMaxMotorTorque());
                    writer.Write(revolute.IsLimitEnabled());
                    writer.Write(revolute.GetLowerLimit());
                    writer.Write(revolute.GetUpperLimit());
                    break;
                }
            case JointType.Prismatic:
                {
                    PrismaticJoint prismatic = (PrismaticJoint)joint;
                    WriteVector(prismatic.GetLocalAnchorA());
                    WriteVector(prismatic.GetLocalAnchorB());
                    WriteVector(prismatic.GetLocalAxis());
                    break;
                }
            case JointType.FixedAngle:
                writer.Write(((FixedAngleJoint)joint).TargetAngle);
                break;
            case JointType.FixedRevolute:
                {
                    FixedRevoluteJoint pin = (FixedRevoluteJoint)joint;
                    WriteVector(pin.GetAnchorPoint());
                    WriteVector(pin.GetLocalAnchorB());
                    writer.Write(pin.GetReferenceAngle());
                    writer.Write(pin.IsMotorEnabled());
                    writer.Write(pin.GetMotorTarget());
                    writer.Write(pin.GetMaxMotorTorque());
                    writer.Write(pin.IsLimitEnabled());
                    writer.Write(pin.GetLowerLimit());
                    writer.Write(pin.GetUpperLimit());
                    break;
                }
            case JointType.FixedPrismatic:
                {
                    LimitedPrismaticJoint slider = (LimitedPrismaticJoint)joint;
                    WriteVector(slider.GetLocalAnchorA());
                    WriteVector(slider.GetLocalAnchorB());
                    WriteVector(slider.GetAxis());
                    writer.Write(slider.IsMotorEnabled());
                    writer.Write(slider.GetMotorSpeed());
                    writer.Write(slider.GetMaxMotorForce());
                    writer.Write(slider.IsLimitEnabled());
                    writer.Write(slider.GetLowerLimit());
                    writer.Write(slider.GetUpperLimit());
                    break;
                }
            case JointType.Gear:
                {
                    GearJoint gear = (GearJoint)joint;
                    // A gear stores its two joints as indices into the joint list. Such an index
                    // can point to a joint whose record comes after this one.
                    writer.Write(joints.IndexOf(gear.Joint1()));
                    writer.Write(joints.IndexOf(gear.Joint2()));
                    writer.Write(gear.Ratio());
                    break;
                }
        }
    }

    private void WritePolygon(Polygon vertices)
    {
        // The count comes first, then each vertex as X and Y. A polygon with four vertices
        // therefore adds 32 bytes of coordinates after the count.
        writer.Write(vertices.Count);
        foreach (Vector2 vertex in vertices)
        {
            WriteVector(vertex);
        }
    }

    private void WriteVector(Vector2 value)
    {
        // X and then Y, each a 4-byte float, so every vector takes 8 bytes.
        writer.Write(value.X);
        writer.Write(value.Y);
    }
}
