using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

/// <summary>
/// Finds the pairs of fixtures whose bounds overlap (a plain all-pairs search, enough for a few
/// dozen bodies), keeps a contact for each pair that passes the filter, updates them every step and
/// destroys them when the bounds part. Holds the world-wide contact callbacks.
/// </summary>
public sealed class ContactManager
{
    /// <summary>
    /// Margin added around each fixture's bounds, so that a contact exists a little before the
    /// shapes touch.
    /// </summary>
    private const float BoundsMargin = 0.05f;

    /// <summary>
    /// The world's pre-solve callback: runs on every update of a non-sensor contact, touching or
    /// not; a handler that calls SetEnabled(false) makes the solver skip the contact this step.
    /// </summary>
    public CollisionCallback PreSolve;
    /// <summary>
    /// Runs when two fixtures start touching, after their fixture callbacks; its result enables
    /// or disables the contact.
    /// </summary>
    public Func<CollisionInfo, bool> BeginContact;
    /// <summary>
    /// Runs when two fixtures stop touching.
    /// </summary>
    public Action<CollisionInfo> EndContact;

    internal readonly List<CollisionInfo> contacts = new List<CollisionInfo>();
    private readonly Context world;

    internal ContactManager(Context world)
    {
        this.world = world;
    }

    /// <summary>
    /// Creates a contact for every overlapping pair of fixture children that has none yet and
    /// passes the filter.
    /// </summary>
    internal void FindNewContacts()
    {
        List<Collider> fixtures = new List<Collider>();
        List<int> children = new List<int>();
        List<BoundsBox> boxes = new List<BoundsBox>();
        foreach (Body body in world.GetBodies())
        {
            foreach (Collider fixture in body.FixtureList)
            {
                int count = fixture.GetShape().GetChildCount();
                for (int child = 0; child < count; child++)
                {
                    fixtures.Add(fixture);
                    children.Add(child);
                    boxes.Add(Grow(fixture.GetAABB(child)));
                }
            }
        }
        for (int i = 0; i < fixtures.Count; i++)
        {
            for (int j = i + 1; j < fixtures.Count; j++)
            {
                Collider fixtureA = fixtures[i];
                Collider fixtureB = fixtures[j];
                if (!BoundsBox.Intersects(boxes[i], boxes[j]) || !ShouldCollide(fixtureA, fixtureB))
                {
                    continue;
                }
                if (!Exists(fixtureA, children[i], fixtureB, children[j]))
                {
                    Add(CollisionInfo.Create(fixtureA, children[i], fixtureB, children[j]));
                }
            }
        }
    }

    /// <summary>
    /// Refilters flagged contacts, destroys those whose bounds no longer overlap, and updates the
    /// rest: narrow phase, impulse carry-over and callbacks. The mixed friction is set here.
    /// </summary>
    internal void Collide()
    {
        foreach (CollisionInfo contact in contacts.ToArray())
        {
            if (contact.FixtureA == null)
            {
                // Destroyed by a callback earlier in this loop.
                continue;
            }
            Collider fixtureA = contact.FixtureA;
            Collider fixtureB = contact.FixtureB;
            if ((contact.stateFlags & ContactFlags.Filter) == ContactFlags.Filter)
            {
                if (!ShouldCollide(fixtureA, fixtureB))
                {
                    Destroy(contact);
                    continue;
                }
                contact.stateFlags &= ~ContactFlags.Filter;
            }
            BoundsBox boxA = Grow(fixtureA.GetAABB(contact.GetChildIndexA()));
            BoundsBox boxB = Grow(fixtureB.GetAABB(contact.GetChildIndexB()));
            if (!BoundsBox.Intersects(boxA, boxB))
            {
                Destroy(contact);
                continue;
            }
            contact.friction = (float)Math.Sqrt(fixtureA.Friction * fixtureB.Friction);
            contact.Update(this);
        }
    }

    /// <summary>
    /// Unlinks the contact from its bodies and returns it to the pool; a touching contact raises
    /// its end callbacks first.
    /// </summary>
    internal void Destroy(CollisionInfo contact)
    {
        Collider fixtureA = contact.FixtureA;
        Collider fixtureB = contact.FixtureB;
        if (contact.IsTouching())
        {
            if (fixtureA.OnSeparation != null)
            {
                fixtureA.OnSeparation(fixtureA, fixtureB);
            }
            if (fixtureB.OnSeparation != null)
            {
                fixtureB.OnSeparation(fixtureB, fixtureA);
            }
            if (EndContact != null)
            {
                EndContact(contact);
            }
        }
        Unlink(fixtureA.GetBody(), contact.edgeA);
        Unlink(fixtureB.GetBody(), contact.edgeB);
        contacts.Remove(contact);
        contact.Destroy();
    }

    private void Add(CollisionInfo contact)
    {
        Body bodyA = contact.FixtureA.GetBody();
        Body bodyB = contact.FixtureB.GetBody();
        Link(bodyA, contact.edgeA, contact, bodyB);
        Link(bodyB, contact.edgeB, contact, bodyA);
        contacts.Add(contact);
    }

    private static void Link(Body body, ContactEdge edge, CollisionInfo contact, Body other)
    {
        edge.Contact = contact;
        edge.Other = other;
        edge.Prev = null;
        edge.Next = body.ContactList;
        if (body.ContactList != null)
        {
            body.ContactList.Prev = edge;
        }
        body.ContactList = edge;
    }

    private static void Unlink(Body body, ContactEdge edge)
    {
        if (edge.Prev != null)
        {
            edge.Prev.Next = edge.Next;
        }
        if (edge.Next != null)
        {
            edge.Next.Prev = edge.Prev;
        }
        if (body.ContactList == edge)
        {
            body.ContactList = edge.Next;
        }
    }

    private static bool Exists(Collider fixtureA, int childA, Collider fixtureB, int childB)
    {
        for (ContactEdge edge = fixtureB.GetBody().ContactList; edge != null; edge = edge.Next)
        {
            CollisionInfo contact = edge.Contact;
            if (contact.FixtureA == fixtureA && contact.FixtureB == fixtureB && contact.GetChildIndexA() == childA && contact.GetChildIndexB() == childB)
            {
                return true;
            }
            if (contact.FixtureA == fixtureB && contact.FixtureB == fixtureA && contact.GetChildIndexA() == childB && contact.GetChildIndexB() == childA)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Two fixtures may collide when they are on different bodies, at least one body is dynamic,
    /// each one's category is in the other's mask, and no joint between the bodies forbids it.
    /// </summary>
    private static bool ShouldCollide(Collider fixtureA, Collider fixtureB)
    {
        Body bodyA = fixtureA.GetBody();
        Body bodyB = fixtureB.GetBody();
        if (bodyA == bodyB || (bodyA.GetBodyType() != BodyType.Dynamic && bodyB.GetBodyType() != BodyType.Dynamic))
        {
            return false;
        }
        if ((fixtureA.CollisionCategories & fixtureB.CollidesWith) == 0 || (fixtureB.CollisionCategories & fixtureA.CollidesWith) == 0)
        {
            return false;
        }
        for (JointEdge edge = bodyB.JointList; edge != null; edge = edge.Next)
        {
            if (edge.Body == bodyA && !edge.Joint.GetCollideConnected())
            {
                return false;
            }
        }
        return true;
    }

    private static BoundsBox Grow(BoundsBox box)
    {
        Vector2 margin = new Vector2(BoundsMargin, BoundsMargin);
        return new BoundsBox(box.Min - margin, box.Max + margin);
    }
}
