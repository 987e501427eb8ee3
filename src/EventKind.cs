/// <summary>
/// Cause of the last failure, handed to the next attempt of a level, where PickLine turns it into a
/// remark. The causes the game raises share their value with the names PickLine reads.
/// </summary>
public enum EventKind
{
    None,
    Stuck,
    Died,
    Hurt,
    Fell,
    Impact = Fell,
    Killed = Died,
    HELP = Hurt
}
