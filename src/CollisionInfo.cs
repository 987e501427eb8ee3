/*
 * Tracks one possible contact between two collider children. Create takes an instance from the
 * world's contactPool, or builds a new one, and orders the fixtures so the shape pair fits a
 * dispatch entry in _registers; Destroy puts the instance back in the pool. Each Update runs the
 * narrow phase through Evaluate, or a plain overlap test for sensors. It carries solver impulses
 * over from the previous manifold by contact id, keeps the Touching flag current, and fires the
 * begin, separation and pre-solve callbacks when the touching state changes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

public sealed partial class CollisionInfo
{
    /// <summary>
    /// Scratch edge shared by every chain contact; GetChildEdge overwrites it right before each
    /// Collide call, so its contents mean nothing between calls.
    /// </summary>
    private static EdgeShape _tempEdge;
    /// <summary>
    /// Dispatch table indexed by the two ShapeType values. It is symmetric, so swapping the
    /// fixtures in Create never changes the ContactType looked up. NotSupported pairs fall to
    /// Evaluate's default branch, which leaves the manifold as it was.
    /// </summary>
    private static ContactType[,] _registers;

    public Collider FixtureA;
    public Collider FixtureB;
    /// <summary>
    /// Bit set of Enabled, Touching and Filter; Initialize resets it to Enabled alone.
    /// </summary>
    internal ContactFlags stateFlags;
    public ContactInfo manifold;
    public float friction;
    internal int pendingCount;

    ContactType _type;
    int _indexA;
    int _indexB;

    /// <summary>
    /// Edge nodes for the two sides; Initialize clears all their links, so a reused instance
    /// carries no stale references.
    /// </summary>
    internal ContactEdge edgeA = new ContactEdge();
    internal ContactEdge edgeB = new ContactEdge();

    private CollisionInfo(Collider fA, int indA, Collider fB, int indB)
    {
        Initialize(fA, indA, fB, indB);
    }

    static CollisionInfo()
    {
        _tempEdge = new EdgeShape();

        _registers = new ContactType[,] { { ContactType.Circle, ContactType.EdgeAndCircle, ContactType.PolygonAndCircle, ContactType.ChainAndCircle },
                                          { ContactType.EdgeAndCircle, ContactType.NotSupported, ContactType.EdgeAndPolygon, ContactType.NotSupported },
                                          { ContactType.PolygonAndCircle, ContactType.EdgeAndPolygon, ContactType.Polygon, ContactType.ChainAndPolygon },
                                          { ContactType.ChainAndCircle, ContactType.NotSupported, ContactType.ChainAndPolygon, ContactType.NotSupported } };
    }

    /// <summary>
    /// Only toggles the Enabled bit. Update sets it again at the start of every call, so a disable
    /// lasts only until the next Update's callbacks decide again.
    /// </summary>
    public void SetEnabled(bool b)
    {
        if (b)
        {
            stateFlags |= ContactFlags.Enabled;
        }
        else
        {
            stateFlags &= ~ContactFlags.Enabled;
        }
    }
    public bool IsEnabled() { return (stateFlags & ContactFlags.Enabled) == ContactFlags.Enabled; }

    public int GetChildIndexA() { return _indexA; }
    internal void SetChildIndexA(int index) { _indexA = index; }
    public int GetChildIndexB() { return _indexB; }
    internal void SetChildIndexB(int index) { _indexB = index; }

    public void GetManifold(out ContactInfo m) { m = manifold; }

    /// <summary>
    /// Turns the stored manifold into a world normal and world points, using both bodies' states
    /// and the two shape radii; the result only reflects the contact after Update has filled the
    /// manifold.
    /// </summary>
    public void GetWorldManifold(out Vector2 normal, out FixedArray2<Vector2> points)
    {
        Body bodyA = FixtureA.GetBody();
        Body bodyB = FixtureB.GetBody();
        Shape shapeA = FixtureA.GetShape();
        Shape shapeB = FixtureB.GetShape();
        Narrowphase.InitializeWorldManifold(ref manifold, ref bodyA.state, shapeA.GetRadius(), ref bodyB.state, shapeB.GetRadius(), out normal, out points);
    }

    public bool IsTouching() { return (stateFlags & ContactFlags.Touching) == ContactFlags.Touching; }
    public void FlagForFiltering() { stateFlags |= ContactFlags.Filter; }

    /// <summary>
    /// Resets everything a reused instance needs. pointCount 0 leaves the first Update no old
    /// points to warm start from, and Touching is cleared, so the first overlap fires the begin
    /// callbacks.
    /// </summary>
    private void Initialize(Collider fA, int indA, Collider fB, int indB)
    {
        stateFlags = ContactFlags.Enabled;
        FixtureA = fA;
        FixtureB = fB;
        _indexA = indA;
        _indexB = indB;
        manifold.pointCount = 0;
        edgeA.Contact = null;
        edgeA.Prev = null;
        edgeA.Next = null;
        edgeA.Other = null;
        edgeB.Contact = null;
        edgeB.Prev = null;
        edgeB.Next = null;
        edgeB.Other = null;
        pendingCount = 0;
    }

    /// <summary>
    /// Order matters here. The old manifold is kept before Evaluate overwrites the field, the
    /// Touching flag is set before the callbacks run, and PreSolve gets the old manifold last.
    /// </summary>
    internal void Update(ContactManager contactManager)
    {
        ContactInfo oldManifold = manifold;
        stateFlags |= ContactFlags.Enabled;

        bool touching;
        // Read before the flag changes below; compared with the new touching value to detect begin
        // and end transitions.
        bool wasTouching = (stateFlags & ContactFlags.Touching) == ContactFlags.Touching;

        bool sensor = FixtureA.IsSensor() || FixtureB.IsSensor();

        Body bodyA = FixtureA.GetBody();
        Body bodyB = FixtureB.GetBody();

        // Sensor pairs only test shape overlap; they never wake bodies and never reach PreSolve.
        if (sensor)
        {
            Shape shapeA = FixtureA.GetShape();
            Shape shapeB = FixtureB.GetShape();
            touching = BoundsBox.TestOverlap(shapeA, GetChildIndexA(), shapeB, GetChildIndexB(), ref bodyA.state, ref bodyB.state);
            // Sensors don't generate manifolds.
            manifold.pointCount = 0;
        }
        else
        {
            Evaluate(ref manifold, ref bodyA.state, ref bodyB.state);
            touching = manifold.pointCount > 0;
            // Match old contact ids to new contact ids and copy the
            // stored impulses to warm start the solver.
            for (int i = 0; i < manifold.pointCount; ++i)
            {
                // Points are matched by id Key. For example, if an old point with key 7 had
                // normalImpulse 2.5 and the new manifold again has key 7, the solver starts from
                // 2.5; unmatched points start from zero.
                ManifoldPoint mp2 = manifold.points.GetByIndex(i);
                mp2.normalImpulse = 0.0f;
                mp2.tangentImpulse = 0.0f;
                ContactID id2 = mp2.id;

                bool found = false;
                for (int j = 0; j < oldManifold.pointCount; ++j)
                {
                    ManifoldPoint mp1 = oldManifold.points.GetByIndex(j);
                    ContactID id1 = mp1.id;
                    if (id1.Key == id2.Key)
                    {
                        mp2.normalImpulse = mp1.normalImpulse;
                        mp2.tangentImpulse = mp1.tangentImpulse;
                        found = true;
                        break;
                    }
                }

                if (found == false)
                {
                    mp2.normalImpulse = 0.0f;
                    mp2.tangentImpulse = 0.0f;
                }

                manifold.points.SetByIndex(i, mp2);
            }

            // Both bodies are woken whenever touching changes in either direction.
            if (touching != wasTouching)
            {
                bodyA.SetAwake(true);
                bodyB.SetAwake(true);
            }
        }

        if (touching)
        {
            stateFlags |= ContactFlags.Touching;
        }
        else
        {
            stateFlags &= ~ContactFlags.Touching;
        }

        // Begin transition: each handler's return value overwrites Enabled, so the last one
        // invoked decides. If FixtureA returns false and BeginContact then returns true, the
        // contact stays enabled.
        if (wasTouching == false)
        {
            if (touching)
            {
                if (FixtureA.OnCollision != null)
                {
                    SetEnabled(FixtureA.OnCollision.Invoke(FixtureA, FixtureB, this));
                }
                if (FixtureB.OnCollision != null)
                {
                    SetEnabled(FixtureB.OnCollision.Invoke(FixtureB, FixtureA, this));
                }
                if (contactManager.BeginContact != null)
                {
                    SetEnabled(contactManager.BeginContact.Invoke(this));
                }
                // A rejected contact loses its Touching flag, so the next Update again sees
                // wasTouching false and reruns these callbacks.
                if (IsEnabled() == false)
                {
                    stateFlags &= ~ContactFlags.Touching;
                }
            }
        }
        else
        {
            // End transition: the separation handlers and EndContact fire once, and their results
            // are not used.
            if (touching == false)
            {
                if (FixtureA != null && FixtureA.OnSeparation != null)
                {
                    FixtureA.OnSeparation.Invoke(FixtureA, FixtureB);
                }
                if (FixtureB != null && FixtureB.OnSeparation != null)
                {
                    FixtureB.OnSeparation.Invoke(FixtureB, FixtureA);
                }
                if (contactManager.EndContact != null)
                {
                    contactManager.EndContact.Invoke(this);
                }
            }

        }

        // PreSolve receives the manifold from before this step's Evaluate.
        if (!sensor)
        {
            if (contactManager.PreSolve != null)
            {
                contactManager.PreSolve.Invoke(this, ref oldManifold);
            }
        }
    }

    /// <summary>
    /// The casts rely on the order set in Create. FixtureA holds the first shape named in the case
    /// and FixtureB the second; for example, for PolygonAndCircle, A is the polygon and B the
    /// circle.
    /// </summary>
    private void Evaluate(ref ContactInfo manifold, ref BodyState xfA, ref BodyState xfB)
    {
        switch (_type)
        {
            case ContactType.Polygon:
                Narrowphase.Collide(ref manifold, (Polygon2)FixtureA.GetShape(), ref xfA, (Polygon2)FixtureB.GetShape(), ref xfB);
                break;
            case ContactType.PolygonAndCircle:
                Narrowphase.Collide(ref manifold, (Polygon2)FixtureA.GetShape(), ref xfA, (CircleShape)FixtureB.GetShape(), ref xfB);
                break;
            case ContactType.EdgeAndCircle:
                Narrowphase.Collide(ref manifold, (EdgeShape)FixtureA.GetShape(), ref xfA, (CircleShape)FixtureB.GetShape(), ref xfB);
                break;
            case ContactType.EdgeAndPolygon:
                Narrowphase.Collide(ref manifold, (EdgeShape)FixtureA.GetShape(), ref xfA, (Polygon2)FixtureB.GetShape(), ref xfB);
                break;
            case ContactType.ChainAndCircle:
                // Chain children are treated as single edges: the child at _indexA is written into
                // _tempEdge first.
                ChainShape chainA = (ChainShape)FixtureA.GetShape();
                chainA.GetChildEdge(ref _tempEdge, GetChildIndexA());
                Narrowphase.Collide(ref manifold, _tempEdge, ref xfA, (CircleShape)FixtureB.GetShape(), ref xfB);
                break;
            case ContactType.ChainAndPolygon:
                ChainShape chain = (ChainShape)FixtureA.GetShape();
                chain.GetChildEdge(ref _tempEdge, GetChildIndexA());
                Narrowphase.Collide(ref manifold, _tempEdge, ref xfA, (Polygon2)FixtureB.GetShape(), ref xfB);
                break;
            case ContactType.Circle:
                Narrowphase.Collide(ref manifold, (CircleShape)FixtureA.GetShape(), ref xfA, (CircleShape)FixtureB.GetShape(), ref xfB);
                break;
            // NotSupported pairs do nothing here, so the manifold keeps whatever it held.
            default:
                break;
        }
    }

    /// <summary>
    /// Reuses a pooled instance when one is queued, otherwise allocates a new one.
    /// </summary>
    internal static CollisionInfo Create(Collider fixtureA, int indA, Collider fixtureB, int indB)
    {
        ShapeType type1 = fixtureA.GetShapeType();
        ShapeType type2 = fixtureB.GetShapeType();

        CollisionInfo cont;
        Queue<CollisionInfo> pool = fixtureA.GetBody().world.contactPool;
        if (pool.Count > 0)
        {
            cont = pool.Dequeue();
            // Keeps the given order when type1's value is not below type2's, or for Edge then
            // Polygon. Polygon then Edge is swapped, so for that pair the edge fixture always
            // becomes FixtureA, as Evaluate's EdgeAndPolygon case expects. Child indices travel
            // with their fixtures.
            if ((type1 >= type2 || type1 == ShapeType.Edge && type2 == ShapeType.Polygon) && (type2 != ShapeType.Edge || type1 != ShapeType.Polygon))
            {
                cont.Initialize(fixtureA, indA, fixtureB, indB);
            }
            else
            {
                cont.Initialize(fixtureB, indB, fixtureA, indA);
            }
        }
        else
        {
            if ((type1 >= type2 || type1 == ShapeType.Edge && type2 == ShapeType.Polygon) && (type2 != ShapeType.Edge || type1 != ShapeType.Polygon))
            {
                cont = new CollisionInfo(fixtureA, indA, fixtureB, indB);
            }
            else
            {
                cont = new CollisionInfo(fixtureB, indB, fixtureA, indA);
            }
        }

        // Because the table is symmetric, looking up the unswapped type1, type2 gives the same
        // type as the swapped order.
        cont._type = _registers[(int)type1, (int)type2];

        return cont;
    }

    /// <summary>
    /// Enqueue must come before Initialize, which nulls FixtureA and with it the route to the
    /// world's pool.
    /// </summary>
    internal void Destroy()
    {
        FixtureA.GetBody().world.contactPool.Enqueue(this);
        Initialize(null, 0, null, 0);
    }
}
