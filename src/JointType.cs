namespace FarseerPhysics.Dynamics.Joints
{
    /// <summary>
    /// Kind of a joint. GearJoint reads it to know how to couple the two joints it is given.
    /// </summary>
    public enum JointType
    {
        Revolute,
        Prismatic,
        Gear,
        FixedRevolute,
        FixedPrismatic,
        FixedAngle
    }
}
