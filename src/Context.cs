using System.Collections.Generic;
using Microsoft.Xna.Framework;

/// <summary>
/// The physics world: bodies, joints and contacts under a gravity, advanced by Step. Units are
/// simulation units (see Coords), +Y down.
/// </summary>
public sealed class Context
{
    public Vector2 Gravity;
    /// <summary>
    /// False pauses the world: Step does nothing.
    /// </summary>
    public bool IsRunning = true;
    /// <summary>
    /// Destroyed contacts kept for reuse by CollisionInfo.Create.
    /// </summary>
    internal readonly Queue<CollisionInfo> contactPool = new Queue<CollisionInfo>();

    private readonly List<Body> bodies = new List<Body>();
    private readonly List<Joint> joints = new List<Joint>();
    private readonly ContactManager contactManager;
    private readonly ContactSolver contactSolver = new ContactSolver();
    private float previousInverseDt;

    public Context(Vector2 gravity)
    {
        Gravity = gravity;
        contactManager = new ContactManager(this);
    }

    public ContactManager GetContactManager()
    {
        return contactManager;
    }

    public List<Body> GetBodies()
    {
        return bodies;
    }

    public List<Joint> GetJoints()
    {
        return joints;
    }

    /// <summary>
    /// Puts the body in this world; a body already in it stays there once.
    /// </summary>
    public void AddBody(Body body)
    {
        body.world = this;
        if (!body.Enabled)
        {
            bodies.Add(body);
            body.Enabled = true;
        }
    }

    /// <summary>
    /// Takes the body out with its contacts and its joints. A contact callback may call it for any
    /// body but the two of its own contact.
    /// </summary>
    public void RemoveBody(Body body)
    {
        if (!bodies.Remove(body))
        {
            return;
        }
        while (body.JointList != null)
        {
            RemoveJoint(body.JointList.Joint);
        }
        while (body.ContactList != null)
        {
            contactManager.Destroy(body.ContactList.Contact);
        }
        body.Enabled = false;
    }

    /// <summary>
    /// Adds the joint and links it to its bodies; contacts between bodies it keeps apart are
    /// filtered out on the next step.
    /// </summary>
    public void AddJoint(Joint joint)
    {
        if (joints.Contains(joint))
        {
            return;
        }
        joints.Add(joint);
        Body bodyA = joint.GetBodyA();
        Body bodyB = joint.GetBodyB();
        Link(bodyA, joint.edgeA, joint, bodyB);
        if (bodyB != null && bodyB != bodyA)
        {
            Link(bodyB, joint.edgeB, joint, bodyA);
            if (!joint.GetCollideConnected())
            {
                bodyA.FlagContactsForFiltering();
            }
        }
    }

    public void RemoveJoint(Joint joint)
    {
        if (!joints.Remove(joint))
        {
            return;
        }
        Body bodyA = joint.GetBodyA();
        Body bodyB = joint.GetBodyB();
        Unlink(bodyA, joint.edgeA);
        if (bodyB != null && bodyB != bodyA)
        {
            Unlink(bodyB, joint.edgeB);
            if (!joint.GetCollideConnected())
            {
                bodyA.FlagContactsForFiltering();
            }
        }
    }

    private static void Link(Body body, JointEdge edge, Joint joint, Body other)
    {
        edge.Joint = joint;
        edge.Body = other;
        edge.Previous = null;
        edge.Next = body.JointList;
        if (body.JointList != null)
        {
            body.JointList.Previous = edge;
        }
        body.JointList = edge;
    }

    private static void Unlink(Body body, JointEdge edge)
    {
        if (edge.Previous != null)
        {
            edge.Previous.Next = edge.Next;
        }
        if (edge.Next != null)
        {
            edge.Next.Previous = edge.Previous;
        }
        if (body.JointList == edge)
        {
            body.JointList = edge.Next;
        }
        edge.Previous = null;
        edge.Next = null;
    }

    /// <summary>
    /// Advances the world by dt seconds: new contacts are found, all contacts updated (their
    /// callbacks run here), then velocities and positions are solved.
    /// </summary>
    public void Step(float dt)
    {
        if (!IsRunning || dt <= 0f)
        {
            return;
        }
        SolverData data;
        data.Dt = dt;
        data.DtRatio = previousInverseDt * dt;

        contactManager.FindNewContacts();
        contactManager.Collide();

        foreach (Body body in bodies)
        {
            if (body.GetBodyType() == BodyType.Dynamic)
            {
                body.LinearVelocity += dt * Gravity;
            }
        }

        contactSolver.Initialize(contactManager.contacts, data.DtRatio);
        foreach (Joint joint in joints)
        {
            joint.InitializeVelocityConstraints(ref data);
        }
        for (int i = 0; i < EngineFlags.VelocityIterations; i++)
        {
            foreach (Joint joint in joints)
            {
                joint.SolveVelocityConstraints(ref data);
            }
            contactSolver.SolveVelocityConstraints();
        }
        contactSolver.StoreImpulses();

        foreach (Body body in bodies)
        {
            if (body.GetBodyType() == BodyType.Dynamic)
            {
                Integrate(body, dt);
            }
        }

        for (int i = 0; i < EngineFlags.PositionIterations; i++)
        {
            bool contactsSolved = contactSolver.SolvePositionConstraints();
            bool jointsSolved = true;
            foreach (Joint joint in joints)
            {
                jointsSolved &= joint.SolvePositionConstraints();
            }
            if (contactsSolved && jointsSolved)
            {
                break;
            }
        }
        previousInverseDt = 1f / dt;
    }

    /// <summary>
    /// Moves the sweep by the velocities, capping the motion of one step.
    /// </summary>
    private static void Integrate(Body body, float dt)
    {
        Vector2 translation = dt * body.LinearVelocity;
        if (translation.LengthSquared() > EngineFlags.MaxTranslation * EngineFlags.MaxTranslation)
        {
            body.LinearVelocity *= EngineFlags.MaxTranslation / translation.Length();
        }
        float rotation = dt * body.AngularVelocity;
        if (rotation * rotation > EngineFlags.MaxRotation * EngineFlags.MaxRotation)
        {
            body.AngularVelocity *= EngineFlags.MaxRotation / System.Math.Abs(rotation);
        }
        body.Sweep.Center += dt * body.LinearVelocity;
        body.Sweep.Angle += dt * body.AngularVelocity;
        body.SynchronizeTransform();
    }

    /// <summary>
    /// Reports every fixture the segment from point1 to point2 crosses, as RayCastCallback says.
    /// </summary>
    public void RayCast(RayCastCallback callback, Vector2 point1, Vector2 point2)
    {
        float maxFraction = 1f;
        foreach (Body body in bodies.ToArray())
        {
            foreach (Collider fixture in body.FixtureList.ToArray())
            {
                Shape shape = fixture.GetShape();
                for (int child = 0; child < shape.GetChildCount(); child++)
                {
                    float fraction;
                    Vector2 normal;
                    if (!shape.RayCast(out fraction, out normal, point1, point2, maxFraction, ref body.state, child))
                    {
                        continue;
                    }
                    float result = callback(fixture, point1 + fraction * (point2 - point1), normal, fraction);
                    if (result == 0f)
                    {
                        return;
                    }
                    if (result > 0f && result < maxFraction)
                    {
                        maxFraction = result;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first fixture whose shape contains the point, or null.
    /// </summary>
    public Collider TestPoint(Vector2 point)
    {
        foreach (Body body in bodies)
        {
            foreach (Collider fixture in body.FixtureList)
            {
                if (fixture.GetShape().TestPoint(ref body.state, point))
                {
                    return fixture;
                }
            }
        }
        return null;
    }
}
