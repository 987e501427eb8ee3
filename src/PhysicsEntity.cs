/// <summary>
/// A controller that acts on the bodies of a world each time Update is called. Set World before
/// the first Update.
/// </summary>
public abstract class PhysicsEntity
{
    public Context World;
    public readonly EntityKind EntityKind;

    protected PhysicsEntity(EntityKind kind)
    {
        EntityKind = kind;
    }

    /// <summary>
    /// Controllers move only bodies that are enabled and not static.
    /// </summary>
    public bool CanAffect(Body body)
    {
        return body.Enabled && !body.IsStatic;
    }

    public virtual void Update(float dt)
    {
    }
}
