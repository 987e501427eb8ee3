/// <summary>
/// Kind of a physics controller.
/// </summary>
public enum EntityKind
{
    Field,
    Force
}
