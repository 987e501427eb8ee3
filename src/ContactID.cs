/// <summary>
/// Names the pair of features (vertex or face of each shape) that made a contact point, so a
/// point can be matched from one step to the next. Key packs index A, index B, type A and type B
/// into one byte each.
/// </summary>
public struct ContactID
{
    public uint Key;
}
