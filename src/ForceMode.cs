/// <summary>
/// How a ForceField's pull falls off with distance: as 1/d^2 (InverseSquare) or as 1/d (Linear).
/// </summary>
public enum ForceMode
{
    InverseSquare,
    Linear
}
