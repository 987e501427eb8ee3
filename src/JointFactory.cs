using Microsoft.Xna.Framework;

/// <summary>
/// Makes the joints the game's two-body characters use and adds them to the world.
/// </summary>
public static class JointFactory
{
    /// <summary>
    /// A joint that keeps the body at its present angle.
    /// </summary>
    public static FixedAngleJoint CreateJoint(Context world, Body body)
    {
        FixedAngleJoint joint = new FixedAngleJoint(body);
        world.AddJoint(joint);
        return joint;
    }

    /// <summary>
    /// A hinge between the two bodies at anchor, given in body B's coordinates.
    /// </summary>
    public static RevoluteJoint CreateJoint(Context world, Body bodyA, Body bodyB, Vector2 anchor)
    {
        Vector2 anchorA = bodyA.GetLocalPoint(bodyB.GetWorldPoint(anchor));
        RevoluteJoint joint = new RevoluteJoint(bodyA, bodyB, anchorA, anchor);
        world.AddJoint(joint);
        return joint;
    }
}
