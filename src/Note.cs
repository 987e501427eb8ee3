/// <summary>
/// One note of a Track.
/// </summary>
public enum Note
{
    Low,
    Mid,
    High,
    Rest
}
