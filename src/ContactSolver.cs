/*
 * Turns the touching, enabled, non-sensor contacts of one step into pooled ContactState records
 * and solves them with repeated impulses. Initialize must run first in each step: it fills the
 * first count records of pool and, at the same index in sources, the contact each was built from.
 * Step then calls SolveVelocityConstraints several times and StoreImpulses once, and after
 * integration calls SolvePositionConstraints until it reports success.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

/// <summary>
/// Sequential-impulse solver for the touching, enabled contacts of one step: normal and friction
/// impulses with warm starting in the velocity phase, then position correction from the local
/// manifold. One ContactState per contact is the constraint record.
/// </summary>
internal sealed class ContactSolver
{
    /// <summary>
    /// The pool grows on demand and never shrinks, so records past count are leftovers from earlier
    /// steps and are overwritten before reuse.
    /// </summary>
    private readonly List<ContactState> pool = new List<ContactState>();
    /// <summary>
    /// Parallel to pool: sources[k] is the contact that pool[k] was built from.
    /// </summary>
    private readonly List<CollisionInfo> sources = new List<CollisionInfo>();
    private int count;

    /// <summary>
    /// Builds a constraint for each contact the solver must handle and applies the impulses
    /// carried over from the last step, scaled by dtRatio.
    /// </summary>
    public void Initialize(List<CollisionInfo> contacts, float dtRatio)
    {
        count = 0;
        sources.Clear();
        foreach (CollisionInfo contact in contacts)
        {
            if (!contact.IsTouching() || !contact.IsEnabled() || contact.FixtureA.IsSensor() || contact.FixtureB.IsSensor())
            {
                continue;
            }
            if (count == pool.Count)
            {
                pool.Add(new ContactState());
            }
            ContactState c = pool[count];
            count++;
            sources.Add(contact);
            c.bodyA = contact.FixtureA.GetBody();
            c.bodyB = contact.FixtureB.GetBody();
            // ContactInfo is a struct, so this is a snapshot; position correction measures from
            // this copy, while StoreImpulses writes into the contact's own manifold.
            c.manifold = contact.manifold;
            c.pointCount = contact.manifold.pointCount;
            c.radiusA = contact.FixtureA.GetShape().Radius;
            c.radiusB = contact.FixtureB.GetShape().Radius;
            FixedArray2<Vector2> worldPoints;
            Narrowphase.InitializeWorldManifold(ref c.manifold, ref c.bodyA.state, c.radiusA, ref c.bodyB.state, c.radiusB, out c.normal, out worldPoints);
            // The tangent is the normal turned a quarter turn, so normal (0, 1) gives tangent (1,
            // 0).
            Vector2 tangent = new Vector2(c.normal.Y, -c.normal.X);
            float mA = c.bodyA.InverseMass, iA = c.bodyA.InverseInertia;
            float mB = c.bodyB.InverseMass, iB = c.bodyB.InverseInertia;
            for (int i = 0; i < c.pointCount; i++)
            {
                ContactPoint p = c.points[i];
                ManifoldPoint mp = c.manifold.points[i];
                p.rA = worldPoints[i] - c.bodyA.Sweep.Center;
                p.rB = worldPoints[i] - c.bodyB.Sweep.Center;
                float rnA = MathUtils.Cross(p.rA, c.normal);
                float rnB = MathUtils.Cross(p.rB, c.normal);
                // Effective mass is the sum of the inverse masses plus each inverse inertia times
                // its squared lever arm. Two bodies of inverse mass 1 pushed along the line
                // through their centres have rnA = rnB = 0, so normalK = 2 and normalMass = 0.5; a
                // K of zero gives a mass of 0 and so no impulse.
                float normalK = mA + mB + iA * rnA * rnA + iB * rnB * rnB;
                p.normalMass = normalK > 0f ? 1f / normalK : 0f;
                float rtA = MathUtils.Cross(p.rA, tangent);
                float rtB = MathUtils.Cross(p.rB, tangent);
                float tangentK = mA + mB + iA * rtA * rtA + iB * rtB * rtB;
                p.tangentMass = tangentK > 0f ? 1f / tangentK : 0f;
                if (EngineFlags.EnableWarmstarting)
                {
                    // Step passes previousInverseDt times dt as dtRatio, which is 1 for equal
                    // steps and 0 on the first step, so the last step's impulses are scaled to the
                    // new step length.
                    p.normalImpulse = dtRatio * mp.normalImpulse;
                    p.tangentImpulse = dtRatio * mp.tangentImpulse;
                }
                else
                {
                    p.normalImpulse = 0f;
                    p.tangentImpulse = 0f;
                }
                Vector2 impulse = p.normalImpulse * c.normal + p.tangentImpulse * tangent;
                ApplyImpulse(c, p, impulse);
            }
        }
    }

    public void SolveVelocityConstraints()
    {
        for (int k = 0; k < count; k++)
        {
            ContactState c = pool[k];
            Vector2 normal = c.normal;
            Vector2 tangent = new Vector2(normal.Y, -normal.X);
            // The mixed friction was set on the contact by ContactManager.Collide and is read
            // through the parallel sources list.
            float friction = sources[k].friction;
            // Friction first, bounded by the normal impulse of the last iteration.
            for (int i = 0; i < c.pointCount; i++)
            {
                ContactPoint p = c.points[i];
                float tangentSpeed = Vector2.Dot(RelativeVelocity(c, p), tangent);
                // Coulomb bound: with friction 0.5 and a normalImpulse of 4, the accumulated
                // tangent impulse is clamped to [-2, 2].
                float maxFriction = friction * p.normalImpulse;
                float newImpulse = MathUtils.Clamp(p.tangentImpulse - p.tangentMass * tangentSpeed, -maxFriction, maxFriction);
                float lambda = newImpulse - p.tangentImpulse;
                p.tangentImpulse = newImpulse;
                ApplyImpulse(c, p, lambda * tangent);
            }
            // Normal impulses only push; restitution is zero, so the target normal speed is 0.
            for (int i = 0; i < c.pointCount; i++)
            {
                ContactPoint p = c.points[i];
                float normalSpeed = Vector2.Dot(RelativeVelocity(c, p), normal);
                // The accumulated impulse is clamped, not the increment. An accumulated 1, a
                // normalMass of 0.5 and a separating speed of 4 give 1 - 2 = -1, clamped to 0, so
                // a lambda of -1 takes back the earlier push.
                float newImpulse = Math.Max(p.normalImpulse - p.normalMass * normalSpeed, 0f);
                float lambda = newImpulse - p.normalImpulse;
                p.normalImpulse = newImpulse;
                ApplyImpulse(c, p, lambda * normal);
            }
        }
    }

    /// <summary>
    /// Writes the accumulated impulses back into the contacts' manifolds for the next warm start.
    /// </summary>
    public void StoreImpulses()
    {
        for (int k = 0; k < count; k++)
        {
            ContactState c = pool[k];
            CollisionInfo contact = sources[k];
            for (int i = 0; i < c.pointCount; i++)
            {
                // The changed point is stored back with SetByIndex so that the new impulses reach
                // the contact's manifold.
                ManifoldPoint mp = contact.manifold.points[i];
                mp.normalImpulse = c.points[i].normalImpulse;
                mp.tangentImpulse = c.points[i].tangentImpulse;
                contact.manifold.points.SetByIndex(i, mp);
            }
        }
    }

    /// <summary>
    /// One pass of position correction: each point's separation is measured again from the local
    /// manifold at the bodies' current sweeps and a fraction (Baumgarte) of the overlap beyond the
    /// slop is pushed out. True when no overlap is left beyond 1.5 slop.
    /// </summary>
    public bool SolvePositionConstraints()
    {
        // Because it starts at 0, a pass with no constraints reports success.
        float minSeparation = 0f;
        for (int k = 0; k < count; k++)
        {
            ContactState c = pool[k];
            Body bodyA = c.bodyA;
            Body bodyB = c.bodyB;
            float mA = bodyA.InverseMass, iA = bodyA.InverseInertia;
            float mB = bodyB.InverseMass, iB = bodyB.InverseInertia;
            for (int i = 0; i < c.pointCount; i++)
            {
                Vector2 normal, point;
                float separation;
                MeasurePoint(c, i, out normal, out point, out separation);
                Vector2 rA = point - bodyA.Sweep.Center;
                Vector2 rB = point - bodyB.Sweep.Center;
                minSeparation = Math.Min(minSeparation, separation);
                // Only overlap deeper than LinearSlop is corrected. The correction is Baumgarte
                // times (separation + slop), never positive and never below -MaxLinearCorrection,
                // so a separation of -slop or more gives no push.
                float correction = MathUtils.Clamp(EngineFlags.Baumgarte * (separation + EngineFlags.LinearSlop), -EngineFlags.MaxLinearCorrection, 0f);
                float rnA = MathUtils.Cross(rA, normal);
                float rnB = MathUtils.Cross(rB, normal);
                float k2 = mA + mB + iA * rnA * rnA + iB * rnB * rnB;
                // A positive impulse along the normal separates the bodies: A moves against it and
                // B along it, each in proportion to its inverse mass and inverse inertia.
                float impulse = k2 > 0f ? -correction / k2 : 0f;
                Vector2 push = impulse * normal;
                bodyA.Sweep.Center -= mA * push;
                bodyA.Sweep.Angle -= iA * MathUtils.Cross(rA, push);
                // Each transform is refreshed at once, so later points and contacts in this pass
                // are measured against the corrected pose.
                bodyA.SynchronizeTransform();
                bodyB.Sweep.Center += mB * push;
                bodyB.Sweep.Angle += iB * MathUtils.Cross(rB, push);
                bodyB.SynchronizeTransform();
            }
        }
        return minSeparation >= -1.5f * EngineFlags.LinearSlop;
    }

    /// <summary>
    /// World normal (from A to B), point and separation of manifold point i at the current
    /// transforms.
    /// </summary>
    private static void MeasurePoint(ContactState c, int i, out Vector2 normal, out Vector2 point, out float separation)
    {
        ContactInfo m = c.manifold;
        switch (m.type)
        {
            case ManifoldType.Circles:
                {
                    Vector2 pointA = c.bodyA.GetWorldPoint(m.localPoint);
                    // A Circles manifold uses points[0] whatever i is, and its normal falls back
                    // to UnitX when the two centres nearly coincide.
                    Vector2 pointB = c.bodyB.GetWorldPoint(m.points[0].localPoint);
                    Vector2 d = pointB - pointA;
                    normal = d.LengthSquared() > EngineFlags.Epsilon * EngineFlags.Epsilon ? Vector2.Normalize(d) : Vector2.UnitX;
                    point = 0.5f * (pointA + pointB);
                    // Example: centres 3 apart with radii 1 and 1.5 give a separation of 0.5; a
                    // negative separation means overlap.
                    separation = Vector2.Dot(d, normal) - c.radiusA - c.radiusB;
                    break;
                }
            case ManifoldType.FaceA:
                {
                    normal = MathUtils.Multiply(ref c.bodyA.state.Rotation, m.localNormal);
                    Vector2 planePoint = c.bodyA.GetWorldPoint(m.localPoint);
                    point = c.bodyB.GetWorldPoint(m.points[i].localPoint);
                    separation = Vector2.Dot(point - planePoint, normal) - c.radiusA - c.radiusB;
                    break;
                }
            default:
                {
                    normal = MathUtils.Multiply(ref c.bodyB.state.Rotation, m.localNormal);
                    Vector2 planePoint = c.bodyB.GetWorldPoint(m.localPoint);
                    point = c.bodyA.GetWorldPoint(m.points[i].localPoint);
                    separation = Vector2.Dot(point - planePoint, normal) - c.radiusA - c.radiusB;
                    // For FaceB the plane and its normal belong to B, so the normal is flipped
                    // after the separation is taken, making it point from A to B like the other
                    // cases.
                    normal = -normal;
                    break;
                }
        }
    }

    private static Vector2 RelativeVelocity(ContactState c, ContactPoint p)
    {
        // The velocity of the contact point on B minus its velocity on A; the Cross terms add each
        // body's spin acting at its lever arm.
        return c.bodyB.LinearVelocity + MathUtils.Cross(c.bodyB.AngularVelocity, p.rB) - c.bodyA.LinearVelocity - MathUtils.Cross(c.bodyA.AngularVelocity, p.rA);
    }

    private static void ApplyImpulse(ContactState c, ContactPoint p, Vector2 impulse)
    {
        // The impulse is equal and opposite: A receives minus the impulse and B plus it, the
        // linear part through inverse mass and the angular part through inverse inertia times the
        // lever-arm cross product.
        c.bodyA.LinearVelocity -= c.bodyA.InverseMass * impulse;
        c.bodyA.AngularVelocity -= c.bodyA.InverseInertia * MathUtils.Cross(p.rA, impulse);
        c.bodyB.LinearVelocity += c.bodyB.InverseMass * impulse;
        c.bodyB.AngularVelocity += c.bodyB.InverseInertia * MathUtils.Cross(p.rB, impulse);
    }
}
